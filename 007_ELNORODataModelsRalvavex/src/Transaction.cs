/*
 * Describes one account transaction: nullable date, points and qualification flag, type, status
 * and sub-status strings, a bonus code, product and order texts, a goodwill reason, and a
 * TransactionType.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System;

    public class Transaction
    {
        public string Id { get; set; }
        public DateTime? Date { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Nullable, unlike the int Points of InvoiceScan.Transaction.
        /// </summary>
        public int? Points { get; set; }
        public bool? QualFlag { get; set; }
        public string Status { get; set; }
        public string SubStatus { get; set; }
        public string Bonuscode { get; set; }
        public string ProductName { get; set; }
        public string OrderText { get; set; }
        public string OrderNumber { get; set; }
        public string GoodwillReason { get; set; }
        public TransactionType TransactionType { get; set; }
    }
    /// <summary>
    /// ProvisionalPositiv is 0, so an unset TransactionType reads as ProvisionalPositiv.
    /// </summary>
    public enum TransactionType
    {
        ProvisionalPositiv = 0,
        ProvisionalNegativ = 1,
        Positiv = 2,
        Negativ = 3,
    }
}
