/*
 * Invoice header for sending: a number, nullable invoice and delivery dates, and a distributor; an
 * unset date stays null.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Send
{
    using System;

    public class Invoice
    {
        public string Number { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public Distributor Distributor { get; set; }
    }
}
