/*
 * Extends the shared authentication user with a derived status list and an explicit IUser mapping.
 * ValidateUser reads the roles, lock flags and consent flags of the base record and replaces
 * Status with a new list. The class never initialises Status itself, so it reflects the base
 * fields only as of the last ValidateUser call or external assignment. Every IUser member is
 * implemented explicitly and forwards straight to the base property. Code holding an IUser
 * therefore reads and writes the same data as code holding the user. UserAndToken attaches a token
 * and a reset flag to a user, and TokenRequestResult is an immutable pair of flags.
 */
using System;
using System.Collections.Generic;
using ELNORO.Data.Models.WelvaZo.Authentication;
using ELNORO.Ralvavex.Models.Interfaces;
using Microsoft.Maui.Platform;
using Newtonsoft.Json;
using BaseUser = ELNORO.Data.Models.WelvaZo.Authentication.User;

namespace ELNORO.Ralvavex.Models;

/// <summary>
/// Status and AllTermsConfirmed are the only members added beyond the base record. ValidateUser
/// neither reads nor sets AllTermsConfirmed.
/// </summary>
public class User : BaseUser, IUser
{
    public bool AllTermsConfirmed { get; set; }
    public List<UserStatus>? Status { get; set; }
    
    /// <summary>
    /// Roles must be set before calling, since Contains is called on it directly. The checks run in
    /// priority order, and each early exit leaves exactly one status.
    /// </summary>
    internal void ValidateUser()
    {
        var status = new List<UserStatus>();

        // Checked first, so an account holding both the Unregistered and the Ralvavex role is
        // reported only as Unregistered.
        if (Roles.Contains(UserRole.Unregistered))
        {
            status.Add(UserStatus.Unregistered);
            Status = status;
            return;
        }
        
        // A user without the Ralvavex role gets only NoRalvavex, so locks and consents are not
        // reported for such accounts.
        if (!Roles.Contains(UserRole.Ralvavex))
        {
            status.Add(UserStatus.NoRalvavex);
            Status = status;
            return;
        }
        
        // The remaining checks are independent and append in a fixed order: CpLock, RalvavexLock,
        // AgbNotConfirmed, RalvavexAgbNotConfirmed, PrivacyNotConfirmed. For example, CpLock true
        // and AgbConfirmed false with everything else fine give [CpLock, AgbNotConfirmed].
        if (CpLock)
            status.Add(UserStatus.CpLock);        
        
        if (RalvavexLock)
            status.Add(UserStatus.RalvavexLock);

        if (!AgbConfirmed)
            status.Add(UserStatus.AgbNotConfirmed);

        if (!RalvavexAgbConfirmed)
            status.Add(UserStatus.RalvavexAgbNotConfirmed);
        
        if (!PrivacyConfirmed)
            status.Add(UserStatus.PrivacyNotConfirmed);
 
        // Assigned even when empty, so a fully confirmed, unlocked user ends with an empty list
        // and no entries from an earlier call survive.
        Status = status;
    }

    #region Interface Implementations
    /// <summary>
    /// Reachable only through an IUser reference. Each member maps to the same-named base property
    /// with no conversion, so there is one storage behind both views.
    /// </summary>
    string IUser.AccountId { get => base.AccountId; set => base.AccountId = value; }
    string IUser.ContactId { get => base.ContactId; set => base.ContactId = value; }
    string IUser.FokusKundeId { get => base.FokusKundeId; set => base.FokusKundeId = value; }
    string IUser.CardNum { get => base.CardNum; set => base.CardNum = value; }
    string IUser.Salutation { get => base.Salutation; set => base.Salutation = value; }
    string IUser.FirstName { get => base.FirstName; set => base.FirstName = value; }
    string IUser.LastName { get => base.LastName; set => base.LastName = value; }
    string IUser.AccountPlz { get => base.AccountPlz; set => base.AccountPlz = value; }
    string IUser.Email { get => base.Email; set => base.Email = value; }
    string IUser.Phone { get => base.Phone; set => base.Phone = value; }
    string IUser.ConsultantUserIdAc { get => base.ConsultantUserIdAc; set => base.ConsultantUserIdAc = value; }
    string IUser.ConsultantUserIdSc { get => base.ConsultantUserIdSc; set => base.ConsultantUserIdSc = value; }
    string IUser.ConsultantUserIdSd { get => base.ConsultantUserIdSd; set => base.ConsultantUserIdSd = value; }
    bool IUser.CpLock { get => base.CpLock; set => base.CpLock = value; }
    bool IUser.AgbConfirmed { get => base.AgbConfirmed; set => base.AgbConfirmed = value; }
    bool IUser.PrivacyConfirmed { get => base.PrivacyConfirmed; set => base.PrivacyConfirmed = value; }
    bool IUser.GuidedTourCompleted { get => base.GuidedTourCompleted; set => base.GuidedTourCompleted = value; }
    bool IUser.RalvavexAccount { get => base.RalvavexAccount; set => base.RalvavexAccount = value; }
    bool IUser.RalvavexAgbConfirmed { get => base.RalvavexAgbConfirmed; set => base.RalvavexAgbConfirmed = value; }
    bool IUser.RalvavexUser { get => base.RalvavexUser; set => base.RalvavexUser = value; }
    bool IUser.RalvavexResponsible { get => base.RalvavexResponsible; set => base.RalvavexResponsible = value; }
    bool IUser.RalvavexBurn { get => base.RalvavexBurn; set => base.RalvavexBurn = value; }
    bool IUser.RalvavexEarn { get => base.RalvavexEarn; set => base.RalvavexEarn = value; }
    bool IUser.RalvavexLock { get => base.RalvavexLock; set => base.RalvavexLock = value; }
    bool IUser.RalvavexOrderBan { get => base.RalvavexOrderBan; set => base.RalvavexOrderBan = value; }
    bool IUser.RalvavexInputBan { get => base.RalvavexInputBan; set => base.RalvavexInputBan = value; }
    string IUser.RalvavexCardId { get => base.RalvavexCardId; set => base.RalvavexCardId = value; }
    string IUser.RalvavexMemberId { get => base.RalvavexMemberId; set => base.RalvavexMemberId = value; }
    int IUser.RalvavexPoints { get => base.RalvavexPoints; set => base.RalvavexPoints = value; }
    int IUser.PotentialPoints { get => base.PotentialPoints; set => base.PotentialPoints = value; }
    /// <summary>
    /// The Specified flags and their values are forwarded as separate members, so setting a value
    /// through IUser does not change its flag.
    /// </summary>
    bool IUser.RalvavexNextExpirePointsDateSpecified { get => base.RalvavexNextExpirePointsDateSpecified; set => base.RalvavexNextExpirePointsDateSpecified = value; }
    DateTime IUser.RalvavexNextExpirePointsDate { get => base.RalvavexNextExpirePointsDate; set => base.RalvavexNextExpirePointsDate = value; }
    bool IUser.RalvavexNextExpirePointsSpecified { get => base.RalvavexNextExpirePointsSpecified; set => base.RalvavexNextExpirePointsSpecified = value; }
    int IUser.RalvavexNextExpirePoints { get => base.RalvavexNextExpirePoints; set => base.RalvavexNextExpirePoints = value; }
    bool IUser.RalvavexProvisionalPointsSpecified { get => base.RalvavexProvisionalPointsSpecified; set => base.RalvavexProvisionalPointsSpecified = value; }
    int IUser.RalvavexProvisionalPoints { get => base.RalvavexProvisionalPoints; set => base.RalvavexProvisionalPoints = value; }
    bool IUser.RalvavexPointsSpecified { get => base.RalvavexPointsSpecified; set => base.RalvavexPointsSpecified = value; }
    string IUser.RalvavexStatus { get => base.RalvavexStatus; set => base.RalvavexStatus = value; }
    /// <summary>
    /// The base user's nested enum types pass through the interface unchanged.
    /// </summary>
    BaseUser.CollectionMethod IUser.RalvavexCollectionMethod { get => base.RalvavexCollectionMethod; set => base.RalvavexCollectionMethod = value; }
    BaseUser.UserType IUser.Type { get => base.Type; set => base.Type = value; }
    string IUser.AccountCity { get => base.AccountCity; set => base.AccountCity = value; }
    string IUser.AccountStreet { get => base.AccountStreet; set => base.AccountStreet = value; }
    string IUser.AccountNum { get => base.AccountNum; set => base.AccountNum = value; }
    string IUser.AccountName { get => base.AccountName; set => base.AccountName = value; } 
    #endregion
}

/// <summary>
/// Combines a user with a WelvaZoToken, which may be null, and a PasswordReset flag.
/// </summary>
public class UserAndToken : User
{
    public WelvaZoToken? Token { get; set; }
    public bool PasswordReset { get; set; }
}

/// <summary>
/// Immutable: both flags are get-only and set only by the constructor.
/// </summary>
public class TokenRequestResult
{
    public bool TokenValid { get;}
    public bool PasswordReset { get;}

    public TokenRequestResult(bool tokenValid, bool passwordReset)
    {
        TokenValid = tokenValid;
        PasswordReset = passwordReset;
    }
}
