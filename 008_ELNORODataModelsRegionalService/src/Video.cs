namespace ELNORO.Data.Models.RegionalService;

/// <summary>
/// A video attached to a regional message or text.
/// </summary>
public class Video
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Mp4Link { get; set; }
    public string? ThumbnailLink { get; set; }
}
