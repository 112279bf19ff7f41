/*
 * Invoice header with its articles. Both dates are non-nullable here, so an absent date reads as
 * DateTime.MinValue, unlike Send.Invoice.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
{
    using System;
    using System.Collections.Generic;

    public class Invoice
    {
        public string Number { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public Distributor Distributor { get; set; }
        public List<Article> Articles { get; set; }
    }
}
