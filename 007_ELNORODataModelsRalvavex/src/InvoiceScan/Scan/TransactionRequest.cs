/*
 * Carries a card number, a token and SearchParameters together in one request.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    public class TransactionRequest
    {
        public string CardNumber { get; set; }
        public string Token { get; set; }
        public SearchParameters Search { get; set; }
    }
}
