/*
 * One classification candidate with a double confidence, a document type id and name, an integer
 * result type and a __type string.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class ClassificationResult
    {
        public string __type { get; set; }
        public double Confidence { get; set; }
        public string DocumentTypeId { get; set; }
        public int ResultType { get; set; }
        public string DocumentTypeName { get; set; }
    }
}
