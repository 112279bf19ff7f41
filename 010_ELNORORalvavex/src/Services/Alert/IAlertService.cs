/*
 * Shows alerts and accept/cancel confirmations, either as awaitable tasks or without waiting, with
 * the answer passed to a callback.
 */
namespace ELNORO.Ralvavex.Services.Alert
{
    public interface IAlertService
    {
        Task ShowAlertAsync(string title, string message, string cancel = "OK");

        Task<bool> ShowConfirmationAsync(string title, string message, string accept = "Yes", string cancel = "No");

        void ShowAlert(string title, string message, string cancel = "OK");

        void ShowConfirmation(string title, string message, Action<bool> callback, string accept = "Yes", string cancel = "No");
    }
}
