/*
 * Outgoing scan record that combines process identifiers, quality, error and comment fields, the
 * security token, the time stamp, the channel, the pages, the customer, an invoice header and the
 * articles.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Send
{
    using System;
    using System.Collections.Generic;

    public class InvoiceScan
    {
        /// <summary>
        /// Nullable, so a scan with no parent leaves it null, while ProcessId and DocumentId
        /// default to Guid.Empty.
        /// </summary>
        public Guid? ParentProcessId { get; set; }
        public Guid ProcessId { get; set; }
        public string ProcessNumber { get; set; }
        public string DocumentQuality { get; set; }
        public string ErrorCode { get; set; }
        public string Comment { get; set; }
        public string SecurityToken { get; set; }
        public DateTime? TimeStamp { get; set; }
        public Enums.Channel Channel { get; set; }
        public List<InvoicePage> InvoicePages { get; set; }
        public Scan.Customer Customer { get; set; }
        public Invoice Invoice { get; set; }
        public List<Article> Articles { get; set; }
        public Guid DocumentId { get; set; }
        /// <summary>
        /// Stored apart from InvoicePages; nothing in this type keeps it equal to that list's
        /// count.
        /// </summary>
        public int PageCount { get; set; }
    }
}
