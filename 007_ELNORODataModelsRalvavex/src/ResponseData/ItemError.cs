/*
 * Collects the Error entries that belong to one item named by its BonusId.
 */
namespace ELNORO.Data.Models.Ralvavex.ResponseData
{
    using System.Collections.Generic;

    public class ItemError
    {
        public string BonusId { get; set; }
        public ICollection<Error> ItemErrors { get; set; }
    }
}
