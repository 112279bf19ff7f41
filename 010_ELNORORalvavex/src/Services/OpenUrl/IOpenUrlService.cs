namespace ELNORO.Ralvavex.Services.OpenUrl
{
    /// <summary>
    /// Interface to open urls in a modal webview or extern browser
    /// </summary>
    public interface IOpenUrlService
    {
        /// <summary>
        /// Asynchronous open a modal webview with given url
        /// </summary>
        /// <param name="url">Url</param>
        /// <returns>Task</returns>
        Task OpenUrl(string url);
    }
}
