/*
 * Names a variable by id and name for Request's variablesToReturn list.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    public class VariablesToReturn
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
