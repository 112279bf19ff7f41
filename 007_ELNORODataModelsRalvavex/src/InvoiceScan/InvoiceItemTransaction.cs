namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    /// <summary>
    /// One item line of a submitted invoice with the points awarded for it.
    /// </summary>
    public class InvoiceItemTransaction
    {
        public string Name { get; set; }
        public int Quantity { get; set; }
        public int Points { get; set; }
        public string Comment { get; set; }
    }
}
