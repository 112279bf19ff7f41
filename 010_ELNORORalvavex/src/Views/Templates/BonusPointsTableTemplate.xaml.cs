namespace ELNORO.Ralvavex.Views.Templates;

public partial class BonusPointsTableTemplate : ContentView {

  /// <summary>
  /// Loads the XAML layout; its bindings expect a RalvavexPageItem as BindingContext, whose IsVisible
  /// shows the arrow.
  /// </summary>
  public BonusPointsTableTemplate() {
    InitializeComponent();
  }
}
