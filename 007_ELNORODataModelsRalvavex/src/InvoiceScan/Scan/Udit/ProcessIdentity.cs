/*
 * Names a process by id, name and integer version, the same shape as DocumentGroup.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class ProcessIdentity
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
    }
}
