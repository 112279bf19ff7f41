/*
 * Pairs a contact id with a token in one request.
 */
namespace ELNORO.Data.Models.Ralvavex.RequestData
{
    public class CashbackOrderRestrictionRequestData
    {
        public string ContactId { get; set; }
        public string Token { get; set; }
    }
}
