/*
 * Keeps order-wide Error entries apart from ItemError groups, each tied to one BonusId.
 */
namespace ELNORO.Data.Models.Ralvavex.ResponseData
{
    using System.Collections.Generic;

    public class OrderValidationResult
    {
        public ICollection<Error> Errors { get; set; }
        public ICollection<ItemError> ItemErrors { get; set; }
    }
}
