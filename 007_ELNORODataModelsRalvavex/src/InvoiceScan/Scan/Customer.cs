/*
 * Identifies a customer by card number, two string ids and a Guid, plus a LockAfterBooking flag;
 * Udit.Customer has the same members.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan
{
    using System;

    public class Customer
    {
        public string CardNumber { get; set; }
        public string RalvavexCardId { get; set; }
        public string RalvavexMemberId { get; set; }
        public Guid ZkdbId { get; set; }
        public bool LockAfterBooking { get; set; }
    }
}
