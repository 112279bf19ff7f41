/*
 * Holds one warning push notification: id, type, numeric level, validity start and end, region and
 * issue time.
 */
using System;

namespace ELNORO.Ralvavex.Models;

public class PushMessage
{
    public string? Id { get; set; }
    public string? Type { get; set; }
    public int WarningLevel { get; set; }

    public DateTime WarningStart { get; set; }
    public DateTime WarningEnd { get; set; }

    public string? WarningRegion { get; set; }
    public DateTime WarningIssued { get; set; }
}
