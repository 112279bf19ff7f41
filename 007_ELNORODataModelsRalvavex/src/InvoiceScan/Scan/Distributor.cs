namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    /// <summary>
    /// The distributor named on an invoice.
    /// </summary>
    public class Distributor
    {
        public string Name { get; set; }
    }
}
