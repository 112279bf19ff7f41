/*
 * Groups Property entries under an id; each Property links a FieldIdentity to a nullable bool.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System.Collections.Generic;

    public class PageProperty
    {
        public string __type { get; set; }
        public string Id { get; set; }
        public List<Property> Properties { get; set; }
    }
}
