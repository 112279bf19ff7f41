/*
 * Covers a start and end time with its transactions and three stored int sums; the sums are not
 * computed from Transactions, which here means Ralvavex.Transaction.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System;
    using System.Collections.Generic;

    public class Statement
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<Transaction> Transactions { get; set; }
        public int SumPositiv { get; set; }
        public int SumNegative { get; set; }
        public int SumProvisional { get; set; }
    }
}
