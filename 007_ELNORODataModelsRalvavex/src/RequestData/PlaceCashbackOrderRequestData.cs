/*
 * Wraps a CashbackOrder with a token, beside the Token that CashbackOrder has itself.
 */
namespace ELNORO.Data.Models.Ralvavex.RequestData
{
    public class PlaceCashbackOrderRequestData
    {
        public CashbackOrder Order { get; set; }
        public string Token { get; set; }
    }
}
