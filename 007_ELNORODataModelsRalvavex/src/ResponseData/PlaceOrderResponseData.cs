/*
 * Returns an order id and order number together with an OrderValidationResult.
 */
namespace ELNORO.Data.Models.Ralvavex.ResponseData
{
    public class PlaceOrderResponseData
    {
        public string OrderId { get; set; }
        public string OrderNumber { get; set; }
        public OrderValidationResult ValidationResult { get; set; }
    }
}
