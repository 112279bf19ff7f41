/*
 * Messenger notification whose Value is a ServiceResult wrapping the list of Term entries.
 */
using ELNORO.Data.Models.Legal;
using ELNORO.Ralvavex.Models;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class TermsAndConditionsChangedMessage : ValueChangedMessage<ServiceResult<List<Term>>>
{
    public TermsAndConditionsChangedMessage(ServiceResult<List<Term>> value) : base(value)
    {
    }
}
