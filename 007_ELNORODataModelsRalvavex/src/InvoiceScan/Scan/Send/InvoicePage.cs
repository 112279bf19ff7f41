/*
 * One page that holds its data as a string rather than bytes, plus a MIME type and an order.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Send
{
    public class InvoicePage
    {
        public string Data { get; set; }
        public string MimeType { get; set; }
        public int Order { get; set; }
    }
}
