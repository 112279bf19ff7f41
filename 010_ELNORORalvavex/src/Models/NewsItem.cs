/*
 * Adds UI state to the shared news record; the generated properties for IsLast and Image raise
 * change notifications.
 */
using System.ComponentModel;
using ELNORO.Ralvavex.Services.Caching;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models;
[INotifyPropertyChanged]
public partial class NewsItem : ELNORO.Data.Models.News.NewsItem
{
    [ObservableProperty] private bool _isLast;
    public bool IsEmpty => string.IsNullOrEmpty(this.Id);

    /// <summary>
    /// A null Id is treated like an empty one, so both encode plain "NewsImage".
    /// </summary>
    public string ImageId => Classes.Extensions.Base64Encode("NewsImage" + (Id ?? string.Empty));
    [ObservableProperty] private byte[] _image;
}
