/*
 * Account status in which every member except AccountId is nullable, so each value can be absent
 * on its own. The tier is a string and the point counts are nullable ints.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System;

    public class Status
    {
        public bool? ActiveFlag { get; set; }
        public string ActualTier { get; set; }
        public int? AvailablePoints { get; set; }
        public bool? InputBan { get; set; }
        public int? PointsToExpire { get; set; }
        public DateTime? PointsToExpireDate { get; set; }
        public int? PointsToNextTier { get; set; }
        public int? ProvisionalPoints { get; set; }
        public int? SeasonPoints { get; set; }
        public string AccountId { get; set; }
    }
}
