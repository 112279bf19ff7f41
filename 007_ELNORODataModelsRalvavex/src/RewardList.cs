namespace ELNORO.Data.Models.Ralvavex
{
    using System.Collections.Generic;

    /// <summary>
    /// A named group of rewards. Rewards may be null.
    /// </summary>
    public class RewardList
    {
        public string Name { get; set; }
        public List<Reward> Rewards { get; set; }
    }
}
