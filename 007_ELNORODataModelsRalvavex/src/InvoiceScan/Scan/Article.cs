/*
 * Carries one article of a scan as plain settable properties with no logic; Quantity and Threshold
 * are independent ints and nothing here compares one with the other.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    using System;

    /// <summary>
    /// One article of a scan.
    /// </summary>
    public class Article
    {
        public Guid Id { get; set; }
        public string MaterialNumber { get; set; }
        public string Product { get; set; }
        public int Quantity { get; set; }
        public int Threshold { get; set; }
        public string ContainerSize { get; set; }
        public string Category { get; set; }
        public bool IsLast { get; set; }
    }
}
