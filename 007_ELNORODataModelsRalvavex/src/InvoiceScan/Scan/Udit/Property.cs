/*
 * A FieldIdentity with a nullable bool value, so an unset value stays null rather than false.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class Property
    {
        public string __type { get; set; }
        public FieldIdentity FieldIdentity { get; set; }
        public bool? Value { get; set; }
    }
}
