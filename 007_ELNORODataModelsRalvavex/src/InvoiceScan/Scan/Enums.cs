/*
 * Groups two enums in a static Enums class, so they are referenced as Enums.Channel. Channel has
 * no zero member, so an unset Channel holds the unnamed value 0, while SubmitInvoiceResult
 * defaults to Unknown.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    public static class Enums
    {
        public enum Channel
        {
            App = 1,
            Web = 2,
            iOS = 3,
            Android = 4,
        }

        public enum SubmitInvoiceResult
        {
            Unknown = 0,
            Okay = 1,
            Manual = 2,
            Invalid = 3,
            Error = 4,
            Maintenance = 5,

        }
    }
}
