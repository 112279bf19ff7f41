/*
 * Describes a user account through settable members: identity and contact data, consent flags,
 * program flags and ids, point counts with separate Specified flags, the collection method and
 * user type, and a status list. The ids, names and flags are independent members, so the interface
 * does not keep any of them consistent with another.
 */
using ELNORO.Data.Models.WelvaZo.Authentication;

namespace ELNORO.Ralvavex.Models.Interfaces
{
    public interface IUser
    {
        public string AccountId { get; set; }
        public string ContactId { get; set; }
        public string FokusKundeId { get; set; }
        public string CardNum { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AccountPlz { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string ConsultantUserIdAc { get; set; }
        public string ConsultantUserIdSc { get; set; }
        public string ConsultantUserIdSd { get; set; }

        /// <summary>
        /// CpLock and RalvavexLock have same-named values in UserStatus, but the Status list is a
        /// separate member and is not derived from these flags here.
        /// </summary>
        public bool CpLock { get; set; }

        public bool AgbConfirmed { get; set; }
        public bool AllTermsConfirmed { get; set; }
        public bool PrivacyConfirmed { get; set; }
        public bool GuidedTourCompleted { get; set; }

        public bool RalvavexAccount { get; set; }
        public bool RalvavexAgbConfirmed { get; set; }
        public bool RalvavexUser { get; set; }
        public bool RalvavexResponsible { get; set; }
        public bool RalvavexBurn { get; set; }
        public bool RalvavexEarn { get; set; }
        public bool RalvavexLock { get; set; }
        public bool RalvavexOrderBan { get; set; }
        public bool RalvavexInputBan { get; set; }
        public string RalvavexCardId { get; set; }
        public string RalvavexMemberId { get; set; }

        public int RalvavexPoints { get; set; }
        public int PotentialPoints { get; set; }
        /// <summary>
        /// Each Specified flag is its own settable member, so it can be set without its paired
        /// value.
        /// </summary>
        public bool RalvavexNextExpirePointsDateSpecified { get; set; }
        public DateTime RalvavexNextExpirePointsDate { get; set; }
        public bool RalvavexNextExpirePointsSpecified { get; set; }
        public int RalvavexNextExpirePoints { get; set; }
        public bool RalvavexProvisionalPointsSpecified { get; set; }
        public int RalvavexProvisionalPoints { get; set; }
        public bool RalvavexPointsSpecified { get; set; }
        public string RalvavexStatus { get; set; }

        /// <summary>
        /// User resolves through the enclosing namespace to the model class
        /// ELNORO.Ralvavex.Models.User, before the imported authentication namespace is searched.
        /// </summary>
        public User.CollectionMethod RalvavexCollectionMethod { get; set; }
        public User.UserType Type { get; set; }
        /// <summary>
        /// Holds UserStatus values from ELNORO.Ralvavex.Models, so a user can carry several
        /// statuses at once.
        /// </summary>
        public List<UserStatus> Status { get; set; }

        public string AccountCity { get; set; }
        public string AccountStreet { get; set; }
        public string AccountNum { get; set; }
        public string AccountName { get; set; }
    }
}
