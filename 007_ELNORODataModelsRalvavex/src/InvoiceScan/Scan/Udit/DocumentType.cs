/*
 * Two plain holders of one string each, with no logic or checks.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class DocumentType
    {
        public string Name { get; set; }
    }

    public class DocumentFieldAlternative
    {
        public string Value { get; set; }
    }
}
