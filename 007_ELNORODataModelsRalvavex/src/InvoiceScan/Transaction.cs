/*
 * One transaction with two string ids, a status, a last-modified time, int points and an error
 * message; a separate type from Ralvavex.Transaction.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan
{
    using System;

    public class Transaction
    {
        public string Id { get; set; }
        public string TxnId { get; set; }
        public string Status { get; set; }
        public DateTime LastModified { get; set; }
        public int Points { get; set; }
        public string ErrorMessage { get; set; }
    }
}
