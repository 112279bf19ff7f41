/*
 * Chooses the data template for a cashback view from the view model's CurrentState, with one
 * settable template per state.
 */
using ELNORO.Ralvavex.ViewModels.Ralvavex;

namespace ELNORO.Ralvavex.Converters
{
    public class CashbackStateDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate NotEnoughPointsTemplate { get; set; }
        public DataTemplate WaitUntilNextTemplate { get; set; }
        public DataTemplate ErrorUserDataTemplate { get; set; }
        public DataTemplate RalvavexBurnErrorTemplate { get; set; }
        public DataTemplate SuccessTemplate { get; set; }
        public DataTemplate ErrorTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item that is not a CashbackViewModel gets no template (null).
            if (item is not CashbackViewModel cashbackViewModel)
            {
                return null;
            }

            // Each listed state maps to its own property. A state value outside the listed ones
            // falls back to NormalTemplate, and a property left unset yields null for its state.
            return cashbackViewModel.CurrentState switch
            {
                CashbackState.Normal => NormalTemplate,
                CashbackState.NotEnoughPoints => NotEnoughPointsTemplate,
                CashbackState.WaitUntilNext => WaitUntilNextTemplate,
                CashbackState.ErrorUserData => ErrorUserDataTemplate,
                CashbackState.RalvavexBurnError => RalvavexBurnErrorTemplate,
                CashbackState.Success => SuccessTemplate,
                CashbackState.Error => ErrorTemplate,
                _ => NormalTemplate,
            };
        }
    }
}
