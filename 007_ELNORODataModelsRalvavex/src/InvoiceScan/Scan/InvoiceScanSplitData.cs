/*
 * Carries the split documents for one process id, with the security token, channel, time stamp and
 * the customer's ids. Unlike InvoiceScanData, which nests a Customer, these ids sit in top-level
 * fields.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    using System;
    using System.Collections.Generic;

    public class InvoiceScanSplitData
    {
        public Guid ProcessId { get; set; }
        public string SecurityToken { get; set; }
        public Scan.Enums.Channel Channel { get; set; }
        public DateTime TimeStamp { get; set; }
        public string CardNumber { get; set; }
        public string RalvavexCardId { get; set; }
        public string RalvavexMemberId { get; set; }
        public Guid ZkdbId { get; set; }
        /// <summary>
        /// Reuses DocumentData, so each split part keeps raw bytes, a MIME type and an order.
        /// </summary>
        public List<DocumentData> SplitData { get; set; }
    }
}
