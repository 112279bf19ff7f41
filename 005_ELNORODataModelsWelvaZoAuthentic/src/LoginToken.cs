/*
 * Same shape as Login, but with a token string in place of the password.
 */
namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    public class LoginToken
    {
        public string CardNum { get; set; }
        public string Token { get; set; }
        public LoginStats LoginStats { get; set; }
    }
}
