/*
 * Row of an SQLite table named after the class, holding raw bytes keyed by a Guid.
 */
using SQLite;

namespace ELNORO.Ralvavex.Models.Cache;

[Table(nameof(DocumentTempCacheData))]
public class DocumentTempCacheData
{
    [PrimaryKey]
    public Guid Id { get; set; }
        
    /// <summary>
    /// The null! initializer only silences the nullable warning; a new instance holds null until
    /// Data is set.
    /// </summary>
    public byte[] Data { get; set; } = null!;
}
