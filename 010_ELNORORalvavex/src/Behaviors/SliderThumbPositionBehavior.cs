/*
 * Sends each Slider value change to a bindable command, passing the new value only when the
 * command's CanExecute allows it.
 */
using System.Windows.Input;

namespace ELNORO.Ralvavex.Behaviors
{
    public class SliderThumbPositionBehavior : Behavior<Slider>
    {
        public static readonly BindableProperty OnValueChangedCommandProperty =
        BindableProperty.Create(
            nameof(OnValueChangedCommand),
            typeof(ICommand),
            typeof(SliderThumbPositionBehavior));

        public ICommand OnValueChangedCommand
        {
            get => (ICommand)GetValue(OnValueChangedCommandProperty);
            set => SetValue(OnValueChangedCommandProperty, value);
        }

        protected override void OnAttachedTo(Slider bindable)
        {
            base.OnAttachedTo(bindable);
            // Behaviors do not inherit a binding context, so the slider's context is copied once
            // at attach for bindings on OnValueChangedCommand to resolve.
            BindingContext = bindable.BindingContext;
            bindable.ValueChanged += OnSliderValueChanged;
        }

        protected override void OnDetachingFrom(Slider bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.ValueChanged -= OnSliderValueChanged;
            // Clearing the context at detach drops the link to the view model.
            BindingContext = null;
        }

        private void OnSliderValueChanged(object? sender, ValueChangedEventArgs e)
        {
            double value = e.NewValue;
            // A null command or a false CanExecute skips the call.
            if (OnValueChangedCommand?.CanExecute(value) == true)
            {
                OnValueChangedCommand.Execute(value);
            }
        }
    }
}
