/*
 * Holds credentials and a security token with its expiry. It requests a token and the user by card
 * number and password, as a result code or as a user.
 */
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Interfaces;

namespace ELNORO.Ralvavex.Services.Login
{
    public interface ILoginService
    {
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string SecurityToken { get; set; }
        public DateTime SecurityTokenValidTo { get; set; }

        public Task<TokenRequestResult> UpdateTokenAndUser(string cardNum, string password);
        public Task<IUser> RequestTokenAndUser(string cardNum, string password);
        void Logout();
    }
}
