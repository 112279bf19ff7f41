/*
 * Base type holding only a Customer; CashbackOrder derives from it.
 */
namespace ELNORO.Data.Models.Ralvavex.RequestData
{
    public class Order
    {
        public Customer Customer { get; set; }
    }
}
