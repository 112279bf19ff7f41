/*
 * Code-behind for a content view whose layout comes entirely from XAML.
 */
namespace ELNORO.Ralvavex.Views.Templates.Cashback {
    public partial class NotEnoughPointsStateView : ContentView {
        public NotEnoughPointsStateView() {
            // Builds the view from its XAML; without it the view stays empty.
            this.InitializeComponent();
        }
    }
}
