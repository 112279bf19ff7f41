/*
 * Bundles one scan submission: card number, token string, channel, process id, articles, customer
 * and a list of documents. Each DocumentData carries raw bytes with a MIME type and an Order
 * number.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    using System;
    using System.Collections.Generic;

    public class InvoiceScanData
    {
        public string CardNum { get; set; }
        public string TokenString { get; set; }
        public Enums.Channel Channel { get; set; }
        public Guid ProcessId { get; set; }
        public List<Article> Articles { get; set; }
        public Customer Customer { get; set; }
        public List<DocumentData> Documents { get; set; }
    }

    public class DocumentData
    {
        public string MimeType { get; set; }
        /// <summary>
        /// Order is a plain int that is stored apart from the Documents list order, so the two can
        /// differ.
        /// </summary>
        public int Order { get; set; }
        public byte[] Data { get; set; }
    }
}
