/*
 * Names a field by id and name, along with a __type string.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class FieldIdentity
    {
        public string __type { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
