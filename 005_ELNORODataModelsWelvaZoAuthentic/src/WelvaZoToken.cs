/*
 * Holds a token string and card number with a ValidFrom to ValidTo period. Nothing here checks
 * those bounds.
 */
using System;

namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    public class WelvaZoToken
    {
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string Token { get; set; }
        public string CardNum { get; set; }
    }
}
