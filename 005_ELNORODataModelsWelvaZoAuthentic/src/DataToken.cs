/*
 * Pairs a contact identifier with a token string.
 */
namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    public class DataToken
    {
        public string ContactId { get; set; }
        public string Token { get; set; }
    }
}
