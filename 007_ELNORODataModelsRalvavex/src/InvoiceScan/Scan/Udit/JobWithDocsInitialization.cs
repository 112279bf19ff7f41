/*
 * Sets up a job with its documents and input variables, a start date kept as text, and a
 * StoreFolderAndDocuments flag.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System.Collections.Generic;

    public class JobWithDocsInitialization
    {
        public List<Document> Documents { get; set; }
        public List<InputVariable> InputVariables { get; set; }
        public string StartDate { get; set; }
        public bool StoreFolderAndDocuments { get; set; }
    }
}
