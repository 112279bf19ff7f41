/*
 * Asks for a statement between a start and end time, with member, contact and card ids.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System;

    public class StatementRequest
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string MemberId { get; set; }
        public string ContactId { get; set; }
        public string CardId { get; set; }
    }
}
