namespace ELNORO.Ralvavex.Models.Ralvavex
{
    /// <summary>
    /// Prämien Liste (wird für die Response verwendet)
    /// </summary>
    public class RewardList : ELNORO.Data.Models.Ralvavex.RewardList
    {
        /// <summary>
        /// Hides the base list so the items use the screen model.
        /// </summary>
        public List<Reward> Rewards { get; set; }
    }


    /// <summary>
    /// Prämien Gruppe (wird für die View verwendet)
    /// </summary>
    public class RewardListViewGroup : List<Reward>
    {
        public string Name { get; private set; }
        /// <summary>
        /// The group copies the given rewards into itself and keeps the name as its display
        /// heading.
        /// </summary>
        public RewardListViewGroup(string name, List<Reward> rewards) : base(rewards)
        {
            Name = name;
        }
    }
}
