/*
 * Carries one log record with a time, a card number, a Guid ProcessNumber (a string in
 * InvoiceTransaction) and free-form string data.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    using System;

    public class LogEntry
    {
        public DateTime Date { get; set; }
        public string CardNumber { get; set; }
        public Guid ProcessNumber { get; set; }
        public string Data { get; set; }
    }
}
