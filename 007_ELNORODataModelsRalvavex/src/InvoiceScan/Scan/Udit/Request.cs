/*
 * Top-level request that combines job initialization, process identity, variables to return and a
 * session id. Its property names are lower-case, unlike most types here, so any name-based mapping
 * sees them exactly as written.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System.Collections.Generic;

    public class Request
    {
        public JobWithDocsInitialization jobWithDocsInitialization { get; set; }
        public ProcessIdentity processIdentity { get; set; }
        public List<VariablesToReturn> variablesToReturn { get; set; }
        public string sessionId { get; set; }
    }
}
