using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models;

/// <summary>
/// An entry of the list of other apps, with its store ids and image.
/// </summary>
[INotifyPropertyChanged]
public partial class App : ELNORO.Data.Models.Support.App
{
    public string AppStoreId { get; set; }
    public string PlayStoreId { get; set; }
    public string ImageUrl { get; set; }
    public string ImageId => Classes.Extensions.Base64Encode("AppImage" + PlayStoreId);

    [ObservableProperty]
    private byte[] _image;

    public bool IsLast { get; set; }
}
