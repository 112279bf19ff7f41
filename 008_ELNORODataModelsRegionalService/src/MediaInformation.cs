/*
 * Describes one media file by its ids, type, file name, MIME type, size, optional image
 * dimensions, description, URLs and last update, with no logic of its own.
 */
namespace ELNORO.Data.Models.RegionalService;

public class MediaInformation
{
    public int Index { get; set; }
    /// <summary>
    /// Filesize text kept apart from the numeric FileSize; nothing here keeps the two in step.
    /// </summary>
    public string HumanReadableFilesize { get; set; } = null!;

    public int Id { get; set; }
    public int TypeId { get; set; }
    public string TypeName { get; set; } = null!;

    public string FileName { get; set; } = null!;
    public string MimeType { get; set; } = null!;

    public int FileSize { get; set; }

    public bool IsImage { get; set; }

    public int? Width { get; set; }
    public int? Height { get; set; }

    public string? Description { get; set; }

    public string OriginalUrl { get; set; } = null!;
    public string ScaledUrl { get; set; } = null!;

    public string? LegacyUrl { get; set; }

    public string Name { get; set; } = null!;
    public DateTime LastUpdate { get; set; }
}
