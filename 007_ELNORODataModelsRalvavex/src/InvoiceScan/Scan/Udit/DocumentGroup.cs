/*
 * Identifies a document group by id, name and integer version.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class DocumentGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
    }
}
