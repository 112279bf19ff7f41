/*
 * Reports, per BonusId, a Valid flag, an allowed quantity, waiting days and an integer reason code
 * with its text.
 */
namespace ELNORO.Data.Models.Ralvavex.ResponseData
{
    public class ArticleOrderRestrictionResponseData
    {
        public string BonusId { get; set; }
        public bool Valid { get; set; }
        public int AllowedQuantity { get; set; }
        public int WaitingDays { get; set; }
        public int ReasonCode { get; set; }
        public string ReasonText { get; set; }
    }
}
