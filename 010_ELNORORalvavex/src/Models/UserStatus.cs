namespace ELNORO.Ralvavex.Models
{
    /// <summary>
    /// User Status Types
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// Mirrors the CpLock flag of the user.
        /// </summary>
        CpLock,

        /// <summary>
        /// Not any subscription to the program.
        /// </summary>
        NoRalvavex,

        /// <summary>
        /// Mirrors the RalvavexLock flag of the user.
        /// </summary>
        RalvavexLock,

        /// <summary>
        /// The user has not accepted the general terms and conditions.
        /// </summary>
        AgbNotConfirmed,

        /// <summary>
        /// Set to blocked. Is only local saved to prevent access to Barcodes etc
        /// </summary>
        RalvavexAgbNotConfirmed,

        /// <summary>
        /// Set to blocked. Is only local saved to prevent access to Barcodes etc. until the user has confirmed the privacy policy in the bonus program
        /// </summary>
        PrivacyNotConfirmed,

        /// <summary>
        /// A list of these values is kept per user, so several states can apply at once.
        /// </summary>
        Unregistered,

        InvalidToken,

        NoRalvavexEarn,

        PasswordReset
    }
}
