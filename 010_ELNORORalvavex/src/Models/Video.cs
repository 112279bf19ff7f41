/*
 * Adds a thumbnail key and raw image bytes to the shared video model.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models;

[INotifyPropertyChanged]
public partial class Video : ELNORO.Data.Models.RegionalService.Video
{
    /// <summary>
    /// Recomputed on every read from the inherited Id.
    /// </summary>
    public string ImageId => "videothumb_" + Id;

    public byte[] Image { get; set; }
}
