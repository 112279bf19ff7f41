using System.Collections.Generic;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Internals;
using Microsoft.Maui.Graphics;

namespace ELNORO.Ralvavex.Resources.Styles
{
    public partial class Styles : ResourceDictionary
    {
        /// <summary>
        /// The app's styles (Resources/Styles/Styles.xaml); the colours they name must already be in
        /// the application's resources.
        /// </summary>
        public Styles()
        {
            InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 20d });
            buttonStyle.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor", "ButtonBackgroundColorDark"));
            buttonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            buttonStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 10 });
            buttonStyle.Setters.Add(ResourceSetter(Button.BorderColorProperty, "WelvaZoColor"));
            buttonStyle.Setters.Add(ResourceSetter(Button.TextColorProperty, "WelvaZoColor"));
            buttonStyle.Setters.Add(CommonStates(
                State("Normal"),
                State("Disabled",
                    ThemeSetter(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor", "ButtonBackgroundColorDark"),
                    ThemeSetter(Button.TextColorProperty, "LightGreyColor", "LightGreyColorDark"),
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 })));
            Add(buttonStyle);

            var highlightedButtonStyle = new Style(typeof(Button));
            highlightedButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 20d });
            highlightedButtonStyle.Setters.Add(ResourceSetter(VisualElement.BackgroundColorProperty, "HighlightedButtonBackgroundColor"));
            highlightedButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            highlightedButtonStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 10 });
            highlightedButtonStyle.Setters.Add(ResourceSetter(Button.BorderColorProperty, "WelvaZoColor"));
            highlightedButtonStyle.Setters.Add(ResourceSetter(Button.TextColorProperty, "TextWhiteColor"));
            highlightedButtonStyle.Setters.Add(CommonStates(
                State("Normal"),
                State("Pressed"),
                State("Focused"),
                State("Disabled",
                    ThemeSetter(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor", "ButtonBackgroundColorDark"),
                    ThemeSetter(Button.TextColorProperty, "LightGreyColor", "LightGreyColorDark"),
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 })));
            Add("HighlightedButton", highlightedButtonStyle);

            var transparentButtonStyle = new Style(typeof(Button));
            transparentButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 20d });
            transparentButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
            transparentButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            transparentButtonStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 10 });
            transparentButtonStyle.Setters.Add(ResourceSetter(Button.BorderColorProperty, "WelvaZoColor"));
            transparentButtonStyle.Setters.Add(ResourceSetter(Button.TextColorProperty, "WelvaZoColor"));
            Add("Transparent", transparentButtonStyle);

            var shellStyle = new Style(typeof(Shell)) { ApplyToDerivedTypes = true };
            shellStyle.Setters.Add(ThemeSetter(Shell.BackgroundColorProperty, "ShellBackgroundColor", "ShellBackgroundColorDark"));
            shellStyle.Setters.Add(ThemeSetter(Shell.ForegroundColorProperty, "PrimaryColor", "PrimaryColorDark"));
            shellStyle.Setters.Add(ResourceSetter(Shell.TitleColorProperty, "ShellTitleColor"));
            shellStyle.Setters.Add(ThemeSetter(Shell.DisabledColorProperty, "Gray200", "Gray950"));
            shellStyle.Setters.Add(ThemeSetter(Shell.UnselectedColorProperty, "Gray200", "Gray200"));
            shellStyle.Setters.Add(new Setter { Property = Shell.NavBarHasShadowProperty, Value = false });
            shellStyle.Setters.Add(ThemeSetter(Shell.TabBarBackgroundColorProperty, "BarBackgroundColor", "BarBackgroundColorDark"));
            shellStyle.Setters.Add(ThemeSetter(Shell.TabBarTitleColorProperty, "BarTextColor", "BarTextColorDark"));
            shellStyle.Setters.Add(ThemeSetter(Shell.TabBarUnselectedColorProperty, "Gray95", "Gray95"));
            shellStyle.Setters.Add(ThemeSetter(Shell.TabBarForegroundColorProperty, "BarTextColor", "BarTextColor"));
            Add(shellStyle);

            var contentPageStyle = new Style(typeof(ContentPage));
            contentPageStyle.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "BackgroundColor", "BackgroundColorDark"));
            Add(contentPageStyle);

            var activityIndicatorStyle = new Style(typeof(ActivityIndicator));
            activityIndicatorStyle.Setters.Add(ThemeSetter(ActivityIndicator.ColorProperty, "PrimaryColor", "PrimaryColorDark"));
            Add(activityIndicatorStyle);

            var refreshViewStyle = new Style(typeof(RefreshView));
            refreshViewStyle.Setters.Add(ThemeSetter(RefreshView.RefreshColorProperty, "PrimaryColor", "PrimaryColorDark"));
            Add(refreshViewStyle);

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(ThemeSetter(Label.TextColorProperty, "PrimaryColor", "PrimaryColorDark"));
            labelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            labelStyle.Setters.Add(CommonStates(
                State("Normal"),
                State("Disabled",
                    ThemeSetter(Label.TextColorProperty, "Gray300", "Gray600"))));
            Add(labelStyle);

            Add("SizeXs", LabelSizeStyle(11d));
            Add("SizeS", LabelSizeStyle(13d));
            Add("SizeMs", LabelSizeStyle(15d));
            Add("SizeM", LabelSizeStyle(17d));
            Add("SizeL", LabelSizeStyle(19d));
            Add("SizeXl", LabelSizeStyle(22d));
            Add("SizeXxl", LabelSizeStyle(40d));
            Add("SizeXxxl", LabelSizeStyle(70d));

            var indicatorStyle = new Style(typeof(IndicatorView));
            indicatorStyle.Setters.Add(ThemeSetter(IndicatorView.IndicatorColorProperty, "Gray200", "Gray500"));
            indicatorStyle.Setters.Add(ThemeSetter(IndicatorView.SelectedIndicatorColorProperty, "Gray950", "Gray100"));
            Add(indicatorStyle);

            var editorStyle = new Style(typeof(Editor));
            editorStyle.Setters.Add(ThemeSetter(Editor.TextColorProperty, "PrimaryColor", "PrimaryColorDark"));
            editorStyle.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "SettingsGroupBackgroundColor", "SettingsGroupBackgroundColorDark"));
            editorStyle.Setters.Add(ThemeSetter(Editor.PlaceholderColorProperty, "Gray300", "Gray600"));
            editorStyle.Setters.Add(CommonStates(
                State("Normal"),
                State("Disabled",
                    ThemeSetter(Editor.TextColorProperty, "Gray300", "Gray600"))));
            Add(editorStyle);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(ThemeSetter(Entry.TextColorProperty, "PrimaryColor", "PrimaryColorDark"));
            entryStyle.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "SettingsGroupBackgroundColor", "SettingsGroupBackgroundColorDark"));
            entryStyle.Setters.Add(ThemeSetter(Entry.PlaceholderColorProperty, "Gray300", "Gray600"));
            entryStyle.Setters.Add(CommonStates(
                State("Normal"),
                State("Disabled",
                    ThemeSetter(Entry.TextColorProperty, "Gray300", "Gray600"))));
            Add(entryStyle);

            var pageStyle = new Style(typeof(Page)) { ApplyToDerivedTypes = true };
            pageStyle.Setters.Add(new Setter { Property = Page.PaddingProperty, Value = new Thickness(0d) });
            pageStyle.Setters.Add(ThemeSetter(VisualElement.BackgroundColorProperty, "BackgroundColor", "BackgroundColorDark"));
            Add(pageStyle);
        }

        private static Style LabelSizeStyle(double fontSize)
        {
            var style = new Style(typeof(Label)) { ApplyToDerivedTypes = true };
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }

        private static VisualState State(string name, params Setter[] setters)
        {
            var state = new VisualState { Name = name };
            foreach (var setter in setters)
                state.Setters.Add(setter);
            return state;
        }

        private static Setter CommonStates(params VisualState[] states)
        {
            var group = new VisualStateGroup { Name = "CommonStates" };
            foreach (var state in states)
                group.States.Add(state);
            var groups = new VisualStateGroupList();
            groups.Add(group);
            return new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = groups };
        }

        private Setter ResourceSetter(BindableProperty property, string key)
        {
            return new Setter { Property = property, Value = StaticResource(key) };
        }

        private Setter ThemeSetter(BindableProperty property, string lightKey, string darkKey)
        {
            var setter = new Setter { Property = property };
            var theme = new AppThemeBindingExtension
            {
                Light = StaticResource(lightKey),
                Dark = StaticResource(darkKey),
            };
            var serviceProvider = new XamlServiceProvider();
            serviceProvider.Add(typeof(IProvideValueTarget), new ValueTargetProvider(setter, typeof(Setter).GetRuntimeProperty(nameof(Setter.Value))));
            setter.Value = ((IMarkupExtension<BindingBase>)theme).ProvideValue(serviceProvider);
            return setter;
        }

        private object StaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
