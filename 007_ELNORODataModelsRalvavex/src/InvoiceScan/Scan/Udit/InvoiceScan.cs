/*
 * Scan record in the Udit namespace: process identifiers, token, time stamp, quality, error,
 * comment and status, channel, document id, AutoProcessing and DeliveryNoteFlag, customer and
 * invoice.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System;

    public class InvoiceScan
    {
        public Guid? ParentProcessId { get; set; }
        public Guid ProcessId { get; set; }
        public string ProcessNumber { get; set; }
        public string SecurityToken { get; set; }
        /// <summary>
        /// Non-nullable here, while Send.InvoiceScan uses DateTime?, so an unset value is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        public string DocumentQuality { get; set; }
        public string ErrorCode { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public Enums.Channel Channel { get; set; }
        public Guid DocumentId { get; set; }
        public bool AutoProcessing { get; set; }
        public bool DeliveryNoteFlag { get; set; }
        /// <summary>
        /// Within this namespace, Customer resolves to Udit.Customer and Invoice to Udit.Invoice,
        /// not to the Scan or Send types.
        /// </summary>
        public Customer Customer { get; set; }
        public Invoice Invoice { get; set; }
    }
}
