/*
 * Body of a Result: a job identity, document and folder ids, and lists of returned document fields
 * and returned variables, each element carrying its own __type string.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System.Collections.Generic;

    public class D
    {
        public string __type { get; set; }
        public JobIdentity JobIdentity { get; set; }
        public string DocumentId { get; set; }
        public string FolderId { get; set; }
        public List<ReturnedDocumentField> ReturnedDocumentFields { get; set; }
        public List<ReturnedVariable> ReturnedVariables { get; set; }
    }
}
