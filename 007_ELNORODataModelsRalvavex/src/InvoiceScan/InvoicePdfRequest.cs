/*
 * Holds a card number, an invoice id and a token together as one request shape.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    public class InvoicePdfRequest
    {
        public string CardNumber { get; set; }
        public string InvoiceId { get; set; }
        public string Token { get; set; }
    }
}
