/*
 * Wraps a single D in a property named d.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class Result
    {
        public D d { get; set; }
    }
}
