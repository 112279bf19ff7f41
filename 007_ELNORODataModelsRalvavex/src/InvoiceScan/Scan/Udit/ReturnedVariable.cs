/*
 * Holds a string value with a Found flag and a __type string.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class ReturnedVariable
    {
        public string __type { get; set; }
        public string Value { get; set; }
        public bool Found { get; set; }
    }
}
