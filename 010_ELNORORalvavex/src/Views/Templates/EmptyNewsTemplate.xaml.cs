namespace ELNORO.Ralvavex.Views.Templates;

public partial class EmptyNewsTemplate : ContentView {

  /// <summary>
  /// Loads the XAML view; it binds only TeaserOverhead of a NewsItem, so other fields stay hidden.
  /// </summary>
  public EmptyNewsTemplate() {
    this.InitializeComponent();
  }
}
