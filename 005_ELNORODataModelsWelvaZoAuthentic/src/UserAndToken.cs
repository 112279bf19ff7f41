namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    /// <summary>
    /// Extends User with a token and a password-reset flag.
    /// </summary>
    public class UserAndToken : User
    {
        public WelvaZoToken Token { get; set; }
        public bool PasswordReset { get; set; }
    }
}
