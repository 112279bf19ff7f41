namespace ELNORO.Data.Models.Ralvavex
{
    using System;

    /// <summary>
    /// A campaign: joined by its Code, or by a cashback order where CashBack is set.
    /// </summary>
    public class RalvavexAction
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string TeaserText { get; set; }
        public string Code { get; set; }
        public bool CashBack { get; set; }
        public string CashBackId { get; set; }
        public string TermsUrl { get; set; }
        public string TermsLinkText { get; set; }
        public bool Joined { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
