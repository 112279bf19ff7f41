/*
 * Sends a list of JoinedCampaign entries together with a token string and an account id.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    using System.Collections.Generic;

    public class JoinedCampaignRequestData
    {
        public List<JoinedCampaign> JoinedCampaigns { get; set; }
        public string TokenString { get; set; }
        public string AccountId { get; set; }
    }
}
