/*
 * Identifies a job by id, with a __type string; D holds one.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class JobIdentity
    {
        public string __type { get; set; }
        public string Id { get; set; }
    }
}
