/*
 * Records a campaign by Guid id and code, with its joined and end times.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System;

    public class JoinedCampaign
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public DateTime Joined { get; set; }
        public DateTime End { get; set; }
    }
}
