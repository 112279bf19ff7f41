/*
 * Messenger notification carrying a single bool Value for app update changes.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class AppUpdateChangedMessage : ValueChangedMessage<bool>
{
    public AppUpdateChangedMessage(bool value) : base(value)
    {
    }
}
