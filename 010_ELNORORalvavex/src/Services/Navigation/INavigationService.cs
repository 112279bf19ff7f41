/*
 * Navigates by route with an optional parameter dictionary, pops one page or returns to root.
 */
namespace ELNORO.Ralvavex.Services.Navigation
{
    public interface INavigationService
    {
        Task InitializeAsync();
        Task NavigateToAsync(string route, IDictionary<string, object> routeParameters = null);

        Task PopAsync();

        string RouteToRoot();

        Task PopToRootAsync();
    }
}
