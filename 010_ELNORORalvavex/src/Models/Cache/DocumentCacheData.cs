/*
 * Row of the SQLite table "DocumentCache", keyed by its own Guid, with a ProcessId, an Order
 * number, an optional MimeType and optional Thumb and Data byte columns.
 */
using SQLite;

namespace ELNORO.Ralvavex.Models.Cache;

[Table("DocumentCache")]
public class DocumentCacheData
{
    [PrimaryKey]
    public Guid Id { get; set; }
        
    public Guid ProcessId { get; set; }
        
    public string? MimeType { get; set; }
        
    public int Order { get; set; }
        
    public byte[]? Thumb { get; set; }
        
    public byte[]? Data { get; set; }
}
