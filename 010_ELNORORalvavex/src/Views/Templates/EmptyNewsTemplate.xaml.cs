namespace ELNORO.Ralvavex.Views.Templates;

public partial class EmptyNewsTemplate : ViewCell {

  /// <summary>
  /// Loads the XAML cell; it binds only TeaserOverhead of a NewsItem, so other fields stay hidden.
  /// </summary>
  public EmptyNewsTemplate() {
    this.InitializeComponent();
  }
}
