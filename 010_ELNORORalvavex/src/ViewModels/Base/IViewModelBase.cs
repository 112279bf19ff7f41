using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Services.Navigation;
using CommunityToolkit.Mvvm.Input;

namespace ELNORO.Ralvavex.ViewModels.Base
{
    /// <summary>
    /// Base for every Viewmodel
    /// </summary>
    public interface IViewModelBase : IQueryAttributable
    {
        /// <summary>
        /// Navigation service for jumping between routes
        /// </summary>
        public INavigationService NavigationService { get; }

        /// <summary>
        /// Run on every appearance
        /// </summary>
        public IAsyncRelayCommand AppearAsyncCommand { get; }

        /// <summary>
        /// Run on every disappearance
        /// </summary>
        public IAsyncRelayCommand DisappearAsyncCommand { get; }

        /// <summary>
        /// indicate if the screen should be displayed as busy
        /// </summary>
        public bool IsBusy { get; }

        /// <summary>
        /// Set if the view/viewmodel has been initialized. Only then the views shows its content.
        /// </summary>
        public bool IsInitialized { get; }

        /// <summary>
        /// The theme can be set from each view model.
        /// </summary>
        public Theme AppTheme { get; set; }

        /// <summary>
        /// Title shown for the page of this view model.
        /// </summary>
        public string Title { get; set; } 

        /// <summary>
        /// Run on every appearance
        /// </summary>
        public Task AppearAsync();

        /// <summary>
        /// Run on every disappearance
        /// </summary>
        public Task DisappearAsync();
    }


}
