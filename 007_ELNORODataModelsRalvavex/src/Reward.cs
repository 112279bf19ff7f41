/*
 * Describes one reward item with ids, names, image references, a SAP number, a category and its
 * point values.
 */
namespace ELNORO.Data.Models.Ralvavex
{
    public class Reward
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string ArticleNumber { get; set; }
        public string ImageBig { get; set; }
        public string ImageSmall { get; set; }
        public string SapNumber { get; set; }
        public int Points { get; set; }
        /// <summary>
        /// Points, OriginalPoints, CoPaymentPoints and the decimal CoPayment are separate values;
        /// nothing here computes one from another, so each is set on its own.
        /// </summary>
        public int OriginalPoints { get; set; }
        public int CoPaymentPoints { get; set; }
        public decimal CoPayment { get; set; }
        public string ArticleName { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public string CategoryId { get; set; }
    }
}
