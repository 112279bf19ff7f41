/*
 * Extends Order, so it also carries Order's Customer. It adds contact id, token, IBAN and account
 * owner, a long Payout, int BonusPoints, email, card number and member id.
 */
namespace ELNORO.Data.Models.Ralvavex.RequestData
{
    public class CashbackOrder : Order
    {
        public string ContactId { get; set; }
        public string Token { get; set; }
        public string IBAN { get; set; }
        public string AccountOwner { get; set; }
        public long Payout { get; set; }
        public int BonusPoints { get; set; }
        public string Email { get; set; }
        public string CardNum { get; set; }
        public string RalvavexMemberId { get; set; }
    }
}
