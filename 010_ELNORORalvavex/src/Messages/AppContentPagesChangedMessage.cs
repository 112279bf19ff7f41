/*
 * Messenger notification whose Value is a ServiceResult wrapping the list of AppContentPage
 * entries.
 */
using ELNORO.Data.Models.Apps;
using ELNORO.Ralvavex.Models;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class AppContentPagesChangedMessage : ValueChangedMessage<ServiceResult<List<AppContentPage>>>
{
    public AppContentPagesChangedMessage(ServiceResult<List<AppContentPage>> value) : base(value)
    {
    }
}
