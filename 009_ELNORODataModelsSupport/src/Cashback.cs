/*
 * Holds one cashback record as fifteen string properties plus the boolean Agbs, all publicly
 * settable. Nothing validates or links them, so the strings stay null and Agbs stays false until
 * assigned. Iban and the account fields are stored exactly as given.
 */
using System;
namespace ELNORO.Data.Models.Support
{
    public class Cashback
    {
        public string CardNum { get; set; }
        public string Id { get; set; }
        public string Channel { get; set; }
        public string FokusKundeId { get; set; }
        public string Device { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string OperatingSystem { get; set; }
        public string PhoneNum { get; set; }
        public string RalvavexMemberId { get; set; }
        public string AccountHolder { get; set; }
        public string AccountNum { get; set; }
        public string AccountName { get; set; }
        public string Iban { get; set; }
        public bool Agbs { get; set; }
    }
}
