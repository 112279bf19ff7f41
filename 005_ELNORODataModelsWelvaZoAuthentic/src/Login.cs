/*
 * Carries a card number and password, plus client details for the login.
 */
namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    public class Login
    {
        public string CardNum { get; set; }
        public string Password { get; set; }
        public LoginStats LoginStats { get; set; }
    }
}
