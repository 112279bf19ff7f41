namespace ELNORO.Ralvavex.Models
{
    /// <summary>
    /// Available pages for the navigator at mainpage
    /// </summary>
    public enum NavType
    {
        /// <summary>
        /// Reccomend keeps its spelling as written, so references must use this exact name.
        /// </summary>
        Contact,
        Law,
        Reccomend,
        Rate,
        More,
        Settings,
        Help,
        Scanning,
        Faq,
        Logout
    }
}
