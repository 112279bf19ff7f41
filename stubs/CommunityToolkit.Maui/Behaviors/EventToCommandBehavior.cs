// Stand-in for CommunityToolkit.Maui's EventToCommandBehavior: subscribes the event named by
// EventName on the element it is attached to (by reflection) and runs Command when it fires.
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Runs Command with the event args as the parameter.</summary>
public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    private static readonly MethodInfo HandlerMethod =
        typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic)!;

    private VisualElement? _element;
    private EventInfo? _eventInfo;
    private Delegate? _handler;

    public string? EventName
    {
        get => (string?)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _element = bindable;
        Subscribe();
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        Unsubscribe();
        _element = null;
        base.OnDetachingFrom(bindable);
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // A new EventName moves the subscription to the new event.
        if (propertyName == nameof(EventName) && _element is not null)
        {
            Unsubscribe();
            Subscribe();
        }
    }

    /// <summary>The value passed to Command for the given event args.</summary>
    protected virtual object? ResolveParameter(object? eventArgs) => eventArgs;

    private void Subscribe()
    {
        if (_element is null || string.IsNullOrWhiteSpace(EventName))
        {
            return;
        }

        _eventInfo = _element.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{GetType().Name}: no event '{EventName}' on {_element.GetType().Name}.");

        // The (object?, object?) handler binds to any (object, TArgs) event delegate.
        _handler = HandlerMethod.CreateDelegate(_eventInfo.EventHandlerType!, this);
        _eventInfo.AddEventHandler(_element, _handler);
    }

    private void Unsubscribe()
    {
        if (_element is not null && _eventInfo is not null && _handler is not null)
        {
            _eventInfo.RemoveEventHandler(_element, _handler);
        }

        _eventInfo = null;
        _handler = null;
    }

    private void OnEventRaised(object? sender, object? eventArgs)
    {
        var command = Command;
        var parameter = ResolveParameter(eventArgs);

        if (command is not null && command.CanExecute(parameter))
        {
            command.Execute(parameter);
        }
    }
}

/// <summary>Runs Command with the event args typed as <typeparamref name="TType" />.</summary>
public class EventToCommandBehavior<TType> : EventToCommandBehavior
{
    protected override object? ResolveParameter(object? eventArgs) =>
        eventArgs is TType typed ? typed : default;
}
