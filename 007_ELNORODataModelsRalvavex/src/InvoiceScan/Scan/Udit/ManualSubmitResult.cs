/*
 * Pairs an integer code with a message text.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class ManualSubmitResult
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
