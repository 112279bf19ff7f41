/*
 * Plain data holder for one legal text, with its kind given by TermType; nothing validates the
 * values.
 */
using System;

namespace ELNORO.Data.Models.Legal
{
    public class Term
    {
        public string Name { get; set; }
        public string ImprintReference { get; set; }
        public string LinkText { get; set; }
        public string Text { get; set; }
        public DateTime ReleaseDate { get; set; }
        /// <summary>
        /// When unset, this defaults to PrivacyProtection (value 0), not Unknown.
        /// </summary>
        public TermType Type { get; set; }
        public string ChannelType { get; set; }
    }

    public enum TermType
    {
        PrivacyProtection, //Datenschutz
        Imprint, //Impressum
        TermOfUse, //Nutzungsbedingung
        Addition, //Zusatz
        AGBfrei,
        PlattformAGB,
        RalvavexAGB,

        /// <summary>
        /// Members number implicitly from 0, so Unknown is 7; inserting members earlier renumbers
        /// any stored values.
        /// </summary>
        Unknown
    }
}
