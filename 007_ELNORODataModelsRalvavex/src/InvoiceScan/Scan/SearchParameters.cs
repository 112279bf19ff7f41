namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    using System;

    /// <summary>
    /// The date range of a transaction search.
    /// </summary>
    public class SearchParameters
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
