// Stand-in for Telerik's RadBusyIndicator: shows its Content when not busy and, while IsBusy, a
// plain ActivityIndicator (sized and coloured by the AnimationContent* properties) above
// BusyContent. Every AnimationType shows the same ActivityIndicator.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Telerik.Maui.Controls;

public enum AnimationType
{
    Animation1,
    Animation2,
    Animation3,
    Animation4,
}

public class RadBusyIndicator : ContentView
{
    public static readonly BindableProperty IsBusyProperty =
        BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), false,
            propertyChanged: (b, _, _) => ((RadBusyIndicator)b).UpdateState());

    public static readonly BindableProperty BusyContentProperty =
        BindableProperty.Create(nameof(BusyContent), typeof(View), typeof(RadBusyIndicator),
            propertyChanged: (b, _, n) => ((RadBusyIndicator)b)._busyContentHost.Content = (View?)n);

    public static readonly BindableProperty AnimationContentColorProperty =
        BindableProperty.Create(nameof(AnimationContentColor), typeof(Color), typeof(RadBusyIndicator),
            propertyChanged: (b, _, n) => ((RadBusyIndicator)b)._activityIndicator.Color = (Color?)n);

    public static readonly BindableProperty AnimationContentHeightRequestProperty =
        BindableProperty.Create(nameof(AnimationContentHeightRequest), typeof(double), typeof(RadBusyIndicator), -1d,
            propertyChanged: (b, _, n) => ((RadBusyIndicator)b)._activityIndicator.HeightRequest = (double)n);

    public static readonly BindableProperty AnimationContentWidthRequestProperty =
        BindableProperty.Create(nameof(AnimationContentWidthRequest), typeof(double), typeof(RadBusyIndicator), -1d,
            propertyChanged: (b, _, n) => ((RadBusyIndicator)b)._activityIndicator.WidthRequest = (double)n);

    public static readonly BindableProperty AnimationTypeProperty =
        BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(RadBusyIndicator), AnimationType.Animation1);

    private readonly ContentPresenter _contentPresenter = new();
    private readonly ActivityIndicator _activityIndicator = new() { HorizontalOptions = LayoutOptions.Center };
    private readonly ContentView _busyContentHost = new();
    private readonly VerticalStackLayout _busyView;

    public RadBusyIndicator()
    {
        _busyView = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Children = { _activityIndicator, _busyContentHost },
        };

        // Content stays the ordinary ContentView.Content; the template shows it or the busy view.
        var root = new Grid { Children = { _contentPresenter, _busyView } };
        ControlTemplate = new ControlTemplate(() => root);
        UpdateState();
    }

    public bool IsBusy
    {
        get => (bool)GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    /// <summary>Shown under the busy animation while IsBusy.</summary>
    public View? BusyContent
    {
        get => (View?)GetValue(BusyContentProperty);
        set => SetValue(BusyContentProperty, value);
    }

    public Color? AnimationContentColor
    {
        get => (Color?)GetValue(AnimationContentColorProperty);
        set => SetValue(AnimationContentColorProperty, value);
    }

    public double AnimationContentHeightRequest
    {
        get => (double)GetValue(AnimationContentHeightRequestProperty);
        set => SetValue(AnimationContentHeightRequestProperty, value);
    }

    public double AnimationContentWidthRequest
    {
        get => (double)GetValue(AnimationContentWidthRequestProperty);
        set => SetValue(AnimationContentWidthRequestProperty, value);
    }

    public AnimationType AnimationType
    {
        get => (AnimationType)GetValue(AnimationTypeProperty);
        set => SetValue(AnimationTypeProperty, value);
    }

    private void UpdateState()
    {
        _contentPresenter.IsVisible = !IsBusy;
        _busyView.IsVisible = IsBusy;
        _activityIndicator.IsRunning = IsBusy;
    }
}
