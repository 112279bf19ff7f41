/*
 * Loads the FAQ content page from the repository each time the view appears and exposes it as HTML
 * for a web view. AppearAsync sets IsBusy, asks the repository for a page update when the
 * terms-and-conditions setting is false, awaits the updated list, then hands it to UpdateData,
 * which builds Page from GetFaqs and clears IsBusy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Services.Navigation;
using ELNORO.Ralvavex.Services.Repository;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace ELNORO.Ralvavex.ViewModels.More
{
    public partial class FaqViewModel : ViewModelBase
    {
        #region Members

        [ObservableProperty]
        private bool _isBusy;

        [ObservableProperty]
        private Microsoft.Maui.Controls.HtmlWebViewSource _page;

        private readonly IRepository _repository;

        #endregion

        #region Constructors

        public FaqViewModel(
            IRepository repository,
            INavigationService navigationService,
            ISettingsService settingsService) : base(navigationService, settingsService)
        {
            _repository = repository;
            Title = "Ralvavex FAQs";
        }

        #endregion

        #region Base methods

        public override async Task AppearAsync()
        {
            if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
            {
                // On iOS only, waits the settings' short delay before any loading starts.
                await Task.Delay(SettingsService.ShortDelay);
            }

            IsBusy = true;

            if (!SettingsService.TermsAndConditions)
            {
                // Requested only while TermsAndConditions is false; otherwise the fetch below runs
                // without this call.
                _repository.UpdateAppContentPages(true, false);
            }

            List<Data.Models.Apps.AppContentPage> list = await _repository.GetUpdatedAppContentPages();
            UpdateData(list);
        }

        private void UpdateData(List<Data.Models.Apps.AppContentPage> list)
        {
            Page = new HtmlWebViewSource
            {
                Html = GetFaqs(list)
            };

            // Cleared after Page is set, ending the busy state begun in AppearAsync.
            IsBusy = false;
        }

        private string GetFaqs(List<Data.Models.Apps.AppContentPage> list)
        {
            // Takes the first page whose Type equals "FAQ" exactly; a null list or no match yields
            // null.
            Data.Models.Apps.AppContentPage? appContentPage = list?.FirstOrDefault(e => e.Type.Equals("FAQ"));
            const int faqStyle = 2;
            // A missing FAQ page gives placeholder text and a page with null Content gives an
            // empty string; either is passed on with faqStyle.
            return (appContentPage == null ? "Wird aktualisiert..." : appContentPage.Content ?? "").AddHtmlBodyUtf8(type: faqStyle);
        }

        #endregion
    }
}
