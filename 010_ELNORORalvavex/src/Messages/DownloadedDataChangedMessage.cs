/*
 * Messenger notification with the downloaded bytes as Value, plus a string Key to tell downloads
 * apart.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ELNORO.Ralvavex.Messages;

public sealed class DownloadedDataChangedMessage(byte[] value, string key) : ValueChangedMessage<byte[]>(value)
{
    public string Key { get; } = key;
}
