/*
 * Holds one user's identity, contact, account and Ralvavex points data, with nested enums for user
 * type, role and collection method. Most int and DateTime values come with a matching Specified
 * flag, because a value type cannot be null and its default of zero would otherwise be ambiguous.
 * AllTermsConfirmed is the only computed member, derived from the confirmation flags; everything
 * else is plain settable state.
 */
using System;
using System.Collections.Generic;

namespace ELNORO.Data.Models.WelvaZo.Authentication
{
    public class User
    {
        /// <summary>
        /// The values are fixed explicitly, so reordering the members does not change the stored
        /// numbers.
        /// </summary>
        public enum UserType
        {
            Common = 0,
            Employee = 1,
            SalesManager = 2
        }

        /// <summary>
        /// These members have no explicit values, so they are numbered by position from 0
        /// (Consulting) to 5 (Support). Inserting or reordering a member shifts every number after
        /// it.
        /// </summary>
        public enum UserRole
        {
            Consulting,
            Consumer,
            Ralvavex,
            Trade,
            Unregistered,
            Support
        }

        /// <summary>
        /// Unknown is 0, so a new User starts with RalvavexCollectionMethod set to Unknown.
        /// </summary>
        public enum CollectionMethod
        {
            Unknown,
            Invoice,
            DeliverySlip
        }

        public string AccountId { get; set; }
        public string ContactId { get; set; }
        public string FokusKundeId { get; set; }
        public string CardNum { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Street { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string ConsultantUserIdAc { get; set; }
        public string ConsultantUserIdSc { get; set; }
        public string ConsultantUserIdSd { get; set; }
        public bool CpLock { get; set; }
        public bool AgbConfirmed { get; set; }
        /// <summary>
        /// A non-Ralvavex user needs only the general terms and privacy confirmed; a Ralvavex user also
        /// needs RalvavexAgbConfirmed. For example, AgbConfirmed and PrivacyConfirmed true with
        /// RalvavexUser false gives true, and setting RalvavexUser true flips it to false until
        /// RalvavexAgbConfirmed is set.
        /// </summary>
        public bool AllTermsConfirmed => AgbConfirmed && PrivacyConfirmed && ((RalvavexUser && RalvavexAgbConfirmed) || RalvavexUser == false);
        /// <summary>
        /// Required for AllTermsConfirmed whether or not the user is a Ralvavex user.
        /// </summary>
        public bool PrivacyConfirmed { get; set; }
        public bool GuidedTourCompleted { get; set; }
        public bool RalvavexAccount { get; set; }
        public bool RalvavexAgbConfirmed { get; set; }
        /// <summary>
        /// Of the Ralvavex flags, only this one changes the result of AllTermsConfirmed.
        /// </summary>
        public bool RalvavexUser { get; set; }
        public bool RalvavexResponsible { get; set; }
        public bool RalvavexBurn { get; set; }
        public bool RalvavexEarn { get; set; }
        public bool RalvavexLock { get; set; }
        public bool RalvavexOrderBan { get; set; }
        public bool RalvavexInputBan { get; set; }
        public bool RalvavexScan { get; set; }
        public string RalvavexCardId { get; set; }
        public string RalvavexMemberId { get; set; }
        public bool RalvavexPointsSpecified { get; set; }
        /// <summary>
        /// Defaults to 0, so a zero here means "no points" only when RalvavexPointsSpecified is
        /// true.
        /// </summary>
        public int RalvavexPoints { get; set; }
        public bool PotentialPointsSpecified { get; set; }
        public int PotentialPoints { get; set; }
        public bool PotentialSeasonSpecified { get; set; }
        public int PotentialSeason { get; set; }
        public bool PointsSeasonSpecified { get; set; }
        public int PointsSeason { get; set; }
        /// <summary>
        /// Unlike PotentialPoints, this has no Specified partner, so 0 is both the default and a
        /// possible real value.
        /// </summary>
        public int CalculatedPotentialPoints { get; set; }
        public bool RalvavexNextExpirePointsDateSpecified { get; set; }
        /// <summary>
        /// Read only when RalvavexNextExpirePointsDateSpecified is true, otherwise this holds the
        /// DateTime default.
        /// </summary>
        public DateTime RalvavexNextExpirePointsDate { get; set; }
        public bool RalvavexNextExpirePointsSpecified { get; set; }
        public int RalvavexNextExpirePoints { get; set; }
        public bool RalvavexProvisionalPointsSpecified { get; set; }
        public int RalvavexProvisionalPoints { get; set; }
        public string RalvavexStatus { get; set; }
        public CollectionMethod RalvavexCollectionMethod { get; set; }
        /// <summary>
        /// Defaults to Common, which is value 0.
        /// </summary>
        public UserType Type { get; set; }
        /// <summary>
        /// Not initialised, so it is null until it is assigned.
        /// </summary>
        public List<UserRole> Roles { get; set; }
        public string AccountNum { get; set; }
        public string AccountName { get; set; }
        public string AccountCity { get; set; }
        public string AccountStreet { get; set; }
        public string AccountPlz { get; set; }
        public string AccountCountry { get; set; }
        public string AccountSubType { get; set; }
    }
}
