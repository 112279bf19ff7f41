/*
 * Marker class with no payload; its type alone is the whole message.
 */
namespace ELNORO.Ralvavex.Messages;

public sealed class ResumeMessage
{
}
