/*
 * Messenger notification carrying a single bool Value for app list changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class AppListChangedMessage : ValueChangedMessage<bool>
{
    public AppListChangedMessage(bool value) : base(value)
    {
    }
}
