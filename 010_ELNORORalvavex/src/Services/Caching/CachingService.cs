/*
 * Keeps the app's offline data in one SQLite file through a single shared connection. Keyed values
 * such as news, apps, terms, user, status and statement are stored as JSON with a round-trip
 * timestamp and come back wrapped in CacheData with that time; images, settings and login values
 * have their own tables keyed by id. Invoice scans are written in two steps: document bytes are
 * first parked in the temp table, then SaveInvoiceScanCacheData copies them into the document rows
 * of a process. After construction, each database call except Dispose goes through Run or Read,
 * which take the lock and turn exceptions into false or default.
 */
using System.Globalization;
using System.Reflection;
using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.Legal;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Models.Ralvavex;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SQLite;

namespace ELNORO.Ralvavex.Services.Caching;
// Inside the namespace, so it wins over the application class ELNORO.Ralvavex.App.
using App = ELNORO.Ralvavex.Models.App;

/// <summary>
/// Offline store of the app: one SQLite file, values kept as JSON in the string columns.
/// Every access is serialised through one lock.
/// </summary>
public class CachingService : ICachingService, IDisposable
{
    /// <summary>
    /// Keys of the CacheEntry table; each names one JSON value, and renaming one leaves whatever
    /// was stored under the old key unreachable.
    /// </summary>
    private const string NewsKey = "NewsList";
    private const string AppsKey = "AppList";
    private const string AppUpdateKey = "AppUpdate";
    private const string TermsKey = "TermsAndConditions";
    private const string ContentPagesKey = "AppContentPages";
    private const string RewardsKey = "Rewards";
    private const string CampaignsKey = "Campaigns";
    private const string UserKey = "User";
    private const string StatusKey = "Status";
    private const string StatementKey = "Statement";
    private const string InvoiceTransactionsKey = "InvoiceTransactions";

    /// <summary>
    /// Database file to use; when null or empty, cache.db3 in LocalApplicationData/ELNORO.Ralvavex.
    /// Read once, when the service is created.
    /// </summary>
    public static string? DatabasePath { get; set; }

    /// <summary>
    /// Shared by all instances for image downloads; a download that hangs ends after 30 seconds
    /// with an exception that GetImageData catches.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// Strings are never parsed as dates (a string that looks like a date stays as written), and the
    /// news image bytes are left out of the JSON: they live in the image table.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSettings = new()
    {
        DateParseHandling = DateParseHandling.None,
        ContractResolver = new CacheContractResolver()
    };

    /// <summary>
    /// Guards the single connection below; Run and Read take it around each call, so no two callers
    /// use the connection at once.
    /// </summary>
    private readonly object _lock = new();
    private readonly SQLiteConnection _db;

    /// <summary>
    /// Opens or creates the database file at construction, so DatabasePath must be set before the
    /// first instance is resolved.
    /// </summary>
    public CachingService()
    {
        _db = new SQLiteConnection(ResolveDatabasePath());
        _db.CreateTable<CacheEntry>();
        _db.CreateTable<SettingsEntry>();
        _db.CreateTable<LoginEntry>();
        _db.CreateTable<ImageCacheEntry>();
        _db.CreateTable<DataCacheEntry>();
        _db.CreateTable<InvoiceScanCacheData>();
        _db.CreateTable<DocumentCacheData>();
        _db.CreateTable<DocumentTempCacheData>();
    }

    /// <summary>
    /// Empties every table in one transaction, settings and login values included; if one DeleteAll
    /// throws, none of them is applied and the result is false.
    /// </summary>
    public bool DeleteCache() => Run(() => _db.RunInTransaction(() =>
    {
        _db.DeleteAll<CacheEntry>();
        _db.DeleteAll<SettingsEntry>();
        _db.DeleteAll<LoginEntry>();
        _db.DeleteAll<ImageCacheEntry>();
        _db.DeleteAll<DataCacheEntry>();
        _db.DeleteAll<InvoiceScanCacheData>();
        _db.DeleteAll<DocumentCacheData>();
        _db.DeleteAll<DocumentTempCacheData>();
    }));

    #region Images

    /// <summary>
    /// A stored image is used unless it was fetched from a different url; otherwise the url is
    /// downloaded and stored. Falls back to the stored image, or null, when the download fails.
    /// </summary>
    public async Task<CacheData<byte[]>> GetImageData(string imageId, string url)
    {
        // Without an id nothing can be stored or found, so null is returned before any download.
        if (string.IsNullOrEmpty(imageId)) return null;

        var cached = Read(() => _db.Find<ImageCacheEntry>(imageId));
        var hasCached = cached?.Value is { Length: > 0 };
        // Example: stored Url a and called with a gives the stored bytes; called with b, b is
        // downloaded. An image stored by SaveImage has no Url and is reused as long as it has
        // bytes.
        if (hasCached && (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(cached.Url) || cached.Url == url))
            return new CacheData<byte[]>(cached.Value, cached.Date);

        if (!string.IsNullOrWhiteSpace(url))
        {
            try
            {
                using var response = await Http.GetAsync(url);
                // A non-success status gives null bytes, which skips the store and falls through
                // to the fallback below.
                var bytes = response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : null;
                if (bytes is { Length: > 0 })
                {
                    var entry = new ImageCacheEntry { Key = imageId, Value = bytes, Date = DateTime.Now, Url = url };
                    Run(() => _db.InsertOrReplace(entry));
                    return new CacheData<byte[]>(bytes, entry.Date);
                }
            }
            catch (Exception)
            {
                // Network or url failure: fall through to the stored image, if any.
            }
        }

        return hasCached ? new CacheData<byte[]>(cached.Value, cached.Date) : null;
    }

    /// <summary>
    /// Reads only the table and never downloads; null for an empty id, an unknown id or a read
    /// error.
    /// </summary>
    public byte[] GetImageData(string imageId) =>
        string.IsNullOrEmpty(imageId) ? null : Read(() => _db.Find<ImageCacheEntry>(imageId))?.Value;

    public bool SaveImage(byte[] bytes, string imageId)
    {
        // An empty array is stored, but the async GetImageData treats it as missing because of its
        // Length check.
        if (string.IsNullOrEmpty(imageId) || bytes == null) return false;
        return Run(() => _db.InsertOrReplace(new ImageCacheEntry { Key = imageId, Value = bytes, Date = DateTime.Now }));
    }

    /// <summary>
    /// True means no exception was thrown, not that a row existed: the Func&lt;int&gt; overload of
    /// Run drops the deleted count.
    /// </summary>
    public bool DeleteImage(string imageId) =>
        !string.IsNullOrEmpty(imageId) && Run(() => _db.Delete<ImageCacheEntry>(imageId));

    #endregion

    #region News

    /// <summary>
    /// Fills each item's Image from the image table (key ImageId).
    /// </summary>
    public CacheData<List<NewsItem>> GetNewsList()
    {
        var data = GetValue<List<NewsItem>>(NewsKey);
        // Nothing to fill when the key is missing or its JSON could not be read; GetValue returns
        // null then.
        if (data?.Value == null) return data;

        foreach (var item in data.Value.Where(i => i != null && !i.IsEmpty))
        {
            // Uses the synchronous overload, so nothing is downloaded here; an item whose image is
            // not stored is left unchanged.
            var image = GetImageData(item.ImageId);
            if (image != null) item.Image = image;
        }
        return data;
    }

    /// <summary>
    /// The JSON list never holds the image bytes; with saveImages each item's Image (when set) is
    /// stored under its ImageId. Stored images of items without Image are kept.
    /// </summary>
    public bool SaveNewsList(List<NewsItem> newsList, bool saveImages = true)
    {
        // A null list removes only the JSON entry; images already in the image table stay.
        if (newsList == null) return Run(() => _db.Delete<CacheEntry>(NewsKey));

        var (entry, now) = NewCacheEntry(NewsKey, newsList);
        // In one transaction: if an image write throws, the list entry is rolled back as well and
        // false is returned.
        return Run(() => _db.RunInTransaction(() =>
        {
            _db.InsertOrReplace(entry);
            if (!saveImages) return;
            foreach (var item in newsList.Where(i => i != null && !i.IsEmpty && i.Image is { Length: > 0 }))
            {
                // Storing ImageUrl as Url lets the async GetImageData reuse this image while the
                // url stays the same.
                _db.InsertOrReplace(new ImageCacheEntry { Key = item.ImageId, Value = item.Image, Date = now, Url = item.ImageUrl });
            }
        }));
    }

    #endregion

    #region Keyed values

    /// <summary>
    /// Each pair below reads and writes one JSON value under its key; saving null removes the key,
    /// and reading gives null when the key is missing or unreadable.
    /// </summary>
    public CacheData<List<App>> GetAppList() => GetValue<List<App>>(AppsKey);
    public bool SaveAppList(List<App> appList) => SaveValue(AppsKey, appList);

    public CacheData<AppVersion> GetAppUpdate() => GetValue<AppVersion>(AppUpdateKey);
    public bool SaveAppUpdate(AppVersion appUpdate) => SaveValue(AppUpdateKey, appUpdate);
    public void DeleteAppUpdate() => Run(() => _db.Delete<CacheEntry>(AppUpdateKey));

    public CacheData<List<Term>> GetTermsAndConditions() => GetValue<List<Term>>(TermsKey);
    public bool SaveTermsAndConditions(List<Term> termsAndConditions) => SaveValue(TermsKey, termsAndConditions);

    public CacheData<List<AppContentPage>> GetAppContentPages() => GetValue<List<AppContentPage>>(ContentPagesKey);
    public bool SaveAppContentPages(List<AppContentPage> appContentPages) => SaveValue(ContentPagesKey, appContentPages);

    public CacheData<List<RewardList>> GetRewards() => GetValue<List<RewardList>>(RewardsKey);
    public bool SaveRewards(List<RewardList> rewards) => SaveValue(RewardsKey, rewards);

    public CacheData<List<Campaign>> GetCampaigns() => GetValue<List<Campaign>>(CampaignsKey);
    public bool SaveCampaigns(List<Campaign> actions) => SaveValue(CampaignsKey, actions);

    public CacheData<User> GetUser() => GetValue<User>(UserKey);
    public bool SaveUser(User user) => SaveValue(UserKey, user);

    public CacheData<Status> GetStatus() => GetValue<Status>(StatusKey);
    public bool SaveStatus(Status status) => SaveValue(StatusKey, status);

    public CacheData<Statement> GetStatement() => GetValue<Statement>(StatementKey);
    public bool SaveStatement(Statement statement) => SaveValue(StatementKey, statement);

    public CacheData<InvoiceTransactionCacheData> GetInvoiceTransactions() => GetValue<InvoiceTransactionCacheData>(InvoiceTransactionsKey);
    public bool SaveInvoiceTransactions(InvoiceTransactionCacheData invoiceTransactionData) => SaveValue(InvoiceTransactionsKey, invoiceTransactionData);

    /// <summary>
    /// A null key, a missing row and unreadable JSON all give default(T); for example, after
    /// SetSettingsValue&lt;int?&gt;(null, k) a read of k as int gives 0.
    /// </summary>
    public T GetSettingsValue<T>(string key) =>
        key == null ? default : Deserialize<T>(Read(() => _db.Find<SettingsEntry>(key))?.Value);

    public void SetSettingsValue<T>(T value, string key)
    {
        if (key == null) return;
        // A null value deletes the row instead of storing JSON null, so a later read gives
        // default.
        Run(() => value is null
            ? _db.Delete<SettingsEntry>(key)
            : _db.InsertOrReplace(new SettingsEntry { Key = key, Value = Serialize(value) }));
    }

    /// <summary>
    /// Same JSON round trip as settings, but in the separate login table, which DeleteCache clears
    /// as well.
    /// </summary>
    public T GetLoginValue<T>(string key) =>
        key == null ? default : Deserialize<T>(Read(() => _db.Find<LoginEntry>(key))?.Value);

    public void SetLoginValue<T>(T value, string key)
    {
        if (key == null) return;
        Run(() => value is null
            ? _db.Delete<LoginEntry>(key)
            : _db.InsertOrReplace(new LoginEntry { Key = key, Value = Serialize(value) }));
    }

    #endregion

    #region Invoice scan

    /// <summary>
    /// All saved scans, newest first; empty when there are none.
    /// </summary>
    public List<InvoiceScanCacheData> GetInvoiceScanCacheData() =>
        Read(() => _db.Table<InvoiceScanCacheData>().OrderByDescending(s => s.Date).ToList()) ?? new List<InvoiceScanCacheData>();

    public InvoiceScanCacheData GetInvoiceScanCacheData(Guid id) => Read(() => _db.Find<InvoiceScanCacheData>(id));

    /// <summary>
    /// Writes the scan row and replaces the process's document rows. A document's bytes come from
    /// the temp table by its Id.
    /// </summary>
    public bool SaveInvoiceScanCacheData(InvoiceScanGuiDataWithDocuments data)
    {
        // Without scan data nothing is written and false is returned.
        var scan = data?.InvoiceScanData;
        if (scan == null) return false;
        var processId = scan.ProcessId;
        // Null entries are dropped, so DocumentCount counts only real documents.
        var documents = data.Documents?.Where(d => d != null).ToList();

        return Run(() => _db.RunInTransaction(() =>
        {
            _db.InsertOrReplace(new InvoiceScanCacheData
            {
                ProcessId = processId,
                ProcessNumber = scan.ProcessNumber,
                Date = scan.Date,
                DocumentCount = documents?.Count ?? scan.DocumentCount
            });
            // A null Documents list keeps the stored documents, and DocumentCount falls back to
            // the scan's own count; an empty list deletes all of them and sets the count to 0.
            if (documents == null) return;

            // Replaces rather than merges: documents that are no longer in the list are removed.
            _db.Table<DocumentCacheData>().Delete(d => d.ProcessId == processId);
            foreach (var document in documents)
            {
                // The temp row must already be saved under the document's Id; if it is missing,
                // Data is stored as null. The temp table is not cleared here.
                var bytes = _db.Find<DocumentTempCacheData>(document.Id)?.Data;
                _db.InsertOrReplace(new DocumentCacheData
                {
                    Id = document.Id,
                    ProcessId = processId,
                    MimeType = document.MimeType,
                    Order = document.Order,
                    Thumb = document.ThumbData,
                    Data = bytes
                });
            }
        }));
    }

    /// <summary>
    /// The id serves both as the scan row's primary key and as its documents' ProcessId; both
    /// deletes commit or roll back together.
    /// </summary>
    public bool DeleteInvoiceScanCacheData(Guid id) => Run(() => _db.RunInTransaction(() =>
    {
        _db.Delete<InvoiceScanCacheData>(id);
        _db.Table<DocumentCacheData>().Delete(d => d.ProcessId == id);
    }));

    /// <summary>
    /// The documents of a scan ordered by Order, without their Data bytes (Thumb is kept).
    /// </summary>
    public List<DocumentCacheData> GetInvoiceScanDocumentCacheDataByProcessId(Guid id) =>
        Read(() => _db.Query<DocumentCacheData>(
            "SELECT Id, ProcessId, MimeType, \"Order\", Thumb FROM DocumentCache WHERE ProcessId = ? ORDER BY \"Order\"", id))
        ?? new List<DocumentCacheData>();

    public DocumentCacheData GetInvoiceScanDocumentCacheData(Guid id) => Read(() => _db.Find<DocumentCacheData>(id));

    public DocumentTempCacheData GetInvoiceScanDocumentTempCacheData(Guid id) => Read(() => _db.Find<DocumentTempCacheData>(id));

    public bool SaveInvoiceScanDocumentTempCacheData(DocumentTempCacheData documentTempCache)
    {
        if (documentTempCache == null) return false;
        return Run(() => _db.InsertOrReplace(documentTempCache));
    }

    /// <summary>
    /// Clears the temp rows of all processes at once; a scan saved after this call finds no bytes
    /// for documents parked before it.
    /// </summary>
    public bool DeleteInvoiceScanDocumentTempCacheData() => Run(() => _db.DeleteAll<DocumentTempCacheData>());

    #endregion

    public void Dispose()
    {
        // Takes the lock, so it waits for a database call in progress to finish before closing the
        // connection.
        lock (_lock) _db.Dispose();
    }

    #region Helpers

    private static string ResolveDatabasePath()
    {
        var path = DatabasePath;
        // A whitespace-only path counts as unset; when LocalApplicationData is empty, the temp
        // folder takes its place.
        if (string.IsNullOrWhiteSpace(path))
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
            path = Path.Combine(root, "ELNORO.Ralvavex", "cache.db3");
        }

        // A relative path is resolved against the current directory to find its folder, which is
        // created if needed before SQLite opens the file.
        var folder = Path.GetDirectoryName(Path.GetFullPath(path));
        if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
        return path;
    }

    private CacheData<T> GetValue<T>(string key)
    {
        var entry = Read(() => _db.Find<CacheEntry>(key));
        if (entry?.Value == null) return null;
        try
        {
            var value = JsonConvert.DeserializeObject<T>(entry.Value, JsonSettings);
            if (value == null) return null;
            // Dates are written in the o format; RoundtripKind keeps the offset or UTC marker, and
            // a UTC time is turned into local time. An unreadable date becomes DateTime.MinValue
            // while the value is still returned.
            var date = DateTime.TryParse(entry.Date, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : DateTime.MinValue;
            return new CacheData<T>(value, date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date);
        }
        catch (Exception)
        {
            // Malformed or mismatched JSON gives null, the same as a missing key.
            return null;
        }
    }

    /// <summary>
    /// Stores the value with the current local time; a null value removes the key.
    /// </summary>
    private bool SaveValue<T>(string key, T value) =>
        value is null ? Run(() => _db.Delete<CacheEntry>(key)) : Run(() => _db.InsertOrReplace(NewCacheEntry(key, value).Entry));

    /// <summary>
    /// The local time is stored as o text and also returned as a DateTime, so callers can stamp
    /// related rows with the same moment.
    /// </summary>
    private static (CacheEntry Entry, DateTime DateTime) NewCacheEntry<T>(string key, T value)
    {
        var now = DateTime.Now;
        return (new CacheEntry { Key = key, Value = Serialize(value), Date = now.ToString("o", CultureInfo.InvariantCulture) }, now);
    }

    private static string Serialize<T>(T value) => JsonConvert.SerializeObject(value, JsonSettings);

    private static T Deserialize<T>(string? json)
    {
        if (json == null) return default;
        try
        {
            return JsonConvert.DeserializeObject<T>(json, JsonSettings);
        }
        catch (Exception)
        {
            return default;
        }
    }

    /// <summary>
    /// Runs a database action under the lock; false on an exception.
    /// </summary>
    private bool Run(Action action)
    {
        try
        {
            // The lock is taken inside the try, so an exception from the action still releases it
            // before false is returned.
            lock (_lock) action();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Lets sqlite-net calls that return a row count be passed in directly; the count is dropped.
    /// </summary>
    private bool Run(Func<int> action) => Run(() => { action(); });

    /// <summary>
    /// Reads under the lock; default on an exception.
    /// </summary>
    private T Read<T>(Func<T> read)
    {
        try
        {
            lock (_lock) return read();
        }
        catch (Exception)
        {
            return default;
        }
    }

    /// <summary>
    /// Marks NewsItem.Image as ignored for both writing and reading, so its bytes never enter the
    /// JSON.
    /// </summary>
    private sealed class CacheContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (member.DeclaringType == typeof(NewsItem) && member.Name == nameof(NewsItem.Image))
                property.Ignored = true;
            return property;
        }
    }

    #endregion
}
