/*
 * Describes one invoice record: its identifiers, a parent invoice id and child invoice ids,
 * outcome fields such as error code, quality, status, comment and points, and its item lines. It
 * has no behavior, so both lists stay null until assigned. Timestamp is non-nullable while
 * InvoiceDate is nullable.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    using System;
    using System.Collections.Generic;

    public class InvoiceTransaction
    {
        public string ProcessNumber { get; set; }
        public string InvoiceId { get; set; }
        public string ParentInvoiceId { get; set; }
        public List<string> ChildInvoiceIds { get; set; }
        public DateTime Timestamp { get; set; }
        public string ErrorCode { get; set; }
        public string DocumentQuality { get; set; }
        public Scan.Enums.Channel Channel { get; set; }
        /// <summary>
        /// Nullable, so a missing invoice date stays null instead of reading as DateTime.MinValue
        /// the way an unset Timestamp does.
        /// </summary>
        public DateTime? InvoiceDate { get; set; }
        public string InvoiceNumber { get; set; }
        public string DistributerName { get; set; }
        public string Status { get; set; }
        public string Comment { get; set; }
        public int Points { get; set; }
        public List<InvoiceItemTransaction> InvoiceItems { get; set; }
    }
}
