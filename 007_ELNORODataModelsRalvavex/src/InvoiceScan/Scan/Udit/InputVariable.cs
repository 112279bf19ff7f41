/*
 * One id and value pair for a job's InputVariables list.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class InputVariable
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
