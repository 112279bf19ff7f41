/*
 * Tests the cache service against a real database file. Each test points the static DatabasePath
 * at a new file name and builds a service on it; Dispose then closes the service and deletes the
 * file. The tests cover empty reads, keyed round trips, receipt scans stored with their documents,
 * and a full wipe.
 */
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Caching;

namespace ELNORO.Ralvavex.Tests;

public class CachingServiceTests : IDisposable
{
    /// <summary>
    /// A new GUID per test instance gives each test its own file, so no stored value carries over
    /// from another test.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"cache-{Guid.NewGuid():N}.db3");
    private readonly CachingService _cache;

    public CachingServiceTests()
    {
        // DatabasePath is static, so it is set just before the service is built on it.
        CachingService.DatabasePath = _path;
        _cache = new CachingService();
    }

    public void Dispose()
    {
        // The service is disposed before the file is deleted, so the database no longer holds the
        // file open when it is removed.
        _cache.Dispose();
        File.Delete(_path);
    }

    [Fact]
    public void Nothing_stored_gives_null_or_default()
    {
        Assert.Null(_cache.GetNewsList());
        Assert.Null(_cache.GetStatement());
        Assert.Null(_cache.GetSettingsValue<string>("PushToken"));
        Assert.Equal(default, _cache.GetLoginValue<DateTime>("TokenValid"));
    }

    [Fact]
    public void Values_round_trip_by_key_with_a_local_save_time()
    {
        // DateTime equality compares ticks only, so the round trip does not check the Utc kind set
        // here.
        var validTo = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        _cache.SetSettingsValue("1234", "UserPassword");
        _cache.SetLoginValue(validTo, "TokenValid");
        _cache.SaveStatus(new Models.Ralvavex.Status { AvailablePoints = 250 });

        Assert.Equal("1234", _cache.GetSettingsValue<string>("UserPassword"));
        Assert.Equal(validTo, _cache.GetLoginValue<DateTime>("TokenValid"));
        var status = _cache.GetStatus();
        Assert.Equal(250, status.Value.AvailablePoints);
        // The status comes back with its save time, which is expected to be local time within the
        // last minute.
        Assert.True(status.DateTime > DateTime.Now.AddMinutes(-1) && status.DateTime <= DateTime.Now);
    }

    [Fact]
    public void A_scan_is_saved_with_its_documents_and_read_back_without_their_bytes()
    {
        var processId = Guid.NewGuid();
        var documents = new List<SortDocumentData>();
        for (var i = 0; i < 2; i++)
        {
            var id = Guid.NewGuid();
            // Document bytes are stored first under their own id; the second document, for
            // example, gets Data 1, 2, 1. The scan then links to them by id and order.
            _cache.SaveInvoiceScanDocumentTempCacheData(new DocumentTempCacheData { Id = id, Data = [1, 2, (byte)i] });
            documents.Add(new SortDocumentData { Id = id, Order = i, MimeType = "image/jpeg", ThumbData = [9] });
        }

        var scan = new InvoiceScanGuiData { ProcessId = processId, Date = DateTime.Now, DocumentCount = 2 };
        Assert.True(_cache.SaveInvoiceScanCacheData(new InvoiceScanGuiDataWithDocuments(scan, documents)));

        Assert.Equal(2, _cache.GetInvoiceScanCacheData(processId).DocumentCount);
        var stored = _cache.GetInvoiceScanDocumentCacheDataByProcessId(processId);
        Assert.Equal([0, 1], stored.Select(d => d.Order));
        // Reading by process id returns the documents in Order 0, 1 without their bytes. The bytes
        // are read back one document at a time by id.
        Assert.All(stored, d => Assert.Null(d.Data));
        Assert.Equal(new byte[] { 1, 2, 1 }, _cache.GetInvoiceScanDocumentCacheData(documents[1].Id).Data);

        Assert.True(_cache.DeleteInvoiceScanCacheData(processId));
        // Deleting the scan removes its documents too, and the read then returns an empty list
        // rather than null.
        Assert.Empty(_cache.GetInvoiceScanDocumentCacheDataByProcessId(processId));
    }

    [Fact]
    public void DeleteCache_wipes_the_offline_store()
    {
        _cache.SetLoginValue("4711001", "CardNum");
        _cache.SaveImage([1, 2, 3], "img");
        _cache.SaveStatement(new Models.Ralvavex.Statement());

        Assert.True(_cache.DeleteCache());

        Assert.Null(_cache.GetLoginValue<string>("CardNum"));
        Assert.Null(_cache.GetImageData("img"));
        Assert.Null(_cache.GetStatement());
    }
}
