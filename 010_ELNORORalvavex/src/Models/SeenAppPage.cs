/*
 * Tracks when a dated page was last seen and whether to hide it.
 */
using System;

namespace ELNORO.Ralvavex.Models;

public class SeenAppPage
{
    public Guid Id { get; set; }
    public DateTime PageDate { get; set; }
    public DateTime LastSeenDate { get; set; }
    public bool DontShowAgain { get; set; }
}
