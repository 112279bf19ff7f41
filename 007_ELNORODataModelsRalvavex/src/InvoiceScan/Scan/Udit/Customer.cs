/*
 * Has the same members as Scan.Customer but is a separate type, so values move between the two
 * only by copying each member.
 */
namespace ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Udit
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
