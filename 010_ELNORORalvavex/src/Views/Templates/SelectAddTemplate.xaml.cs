/*
 * MAUI content view whose layout comes entirely from its compiled XAML, with no added behavior.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using ELNORO.Ralvavex.Models.InvoiceScan;

namespace ELNORO.Ralvavex.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectAddTemplate : ContentView
    {
        #region Constructors

        public SelectAddTemplate()
        {
            // Builds the XAML-declared controls; named elements stay unset until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
