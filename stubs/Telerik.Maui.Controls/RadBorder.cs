// Stand-in for Telerik's RadBorder: a MAUI Border whose CornerRadius rounds its outline.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace Telerik.Maui.Controls;

public class RadBorder : Border
{
    public static readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(RadBorder), default(CornerRadius),
            propertyChanged: (b, _, n) => ((RadBorder)b).StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)n });

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
}
