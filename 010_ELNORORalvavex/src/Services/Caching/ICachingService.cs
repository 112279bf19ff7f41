using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.Legal;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Models.Ralvavex;

namespace ELNORO.Ralvavex.Services.Caching
{
    // Inside the namespace, so it wins over the application class ELNORO.Ralvavex.App.
    using App = ELNORO.Ralvavex.Models.App;

    /// <summary>
    /// Caching class is a local repository for the offline function.
    /// </summary>
    public interface ICachingService
    {
        /// <summary>
        /// Removes all files from offline repository
        /// </summary>
        /// <returns>Returns true if successful</returns>
        public bool DeleteCache();

        /// <summary>
        /// Asynchronous load an image from the offline repository
        /// </summary>
        /// <param name="imageId">Id of the image</param>
        /// <returns>Returns an image</returns>
        public Task<CacheData<byte[]>> GetImageData(string imageId, string url);

        /// <summary>
        /// Synchronous lookup of a stored image by id alone, with no url to fetch from.
        /// </summary>
        public byte[] GetImageData(string imageId);

        /// <summary>
        /// Get a list of newsItems from the offline repository
        /// </summary>
        /// <returns>Returns a list of newsItems</returns>
        public CacheData<List<NewsItem>> GetNewsList();

        /// <summary>
        /// Saves a list of newsItems in the offline repository
        /// </summary>
        /// <param name="newsList">List of newsItems</param>
        /// <param name="saveImages">Save the images to the offline repository</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveNewsList(List<NewsItem> newsList, bool saveImages = true);

        /// <summary>
        /// Get a list of apps from the offline repository
        /// </summary>
        /// <returns>Returns a list of apps</returns>
        public CacheData<List<App>> GetAppList();

        /// <summary>
        /// Saves a list of apps in the offline repository
        /// </summary>
        /// <param name="appList">List of apps</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveAppList(List<App> appList);

        /// <summary>
        /// Get an appVersion from the offline repository
        /// </summary>
        /// <returns>Returns an appVersion</returns>
        public CacheData<AppVersion> GetAppUpdate();

        /// <summary>
        /// Saves an appVersion in the offline repository
        /// </summary>
        /// <param name="appUpdate">App version</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveAppUpdate(AppVersion appUpdate);

        /// <summary>
        /// Removes the appVersion from the offline repository
        /// </summary>
        public void DeleteAppUpdate();

        /// <summary>
        /// Gets a list of termsAndConditions of the offline repository
        /// </summary>
        /// <returns>Returns a list of termsAndConditions</returns>
        public CacheData<List<Term>> GetTermsAndConditions();

        /// <summary>
        /// Saves a list of termsAndConditions in the offline repository
        /// </summary>
        /// <param name="termsAndConditions">List of termsAndConditions</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveTermsAndConditions(List<Term> termsAndConditions);

        /// <summary>
        /// Get a list of appContentPage of the offline repository
        /// </summary>
        /// <returns>Returns a list of appContentPage</returns>
        public CacheData<List<AppContentPage>> GetAppContentPages();

        /// <summary>
        /// Saves a list of appContentPage in the offline repository
        /// </summary>
        /// <param name="appContentPages">List of appContentPage</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveAppContentPages(List<AppContentPage> appContentPages);

        /// <summary>
        /// Gets the rewards of the offline repository
        /// </summary>
        /// <returns>Returns a list of rewards</returns>
        public CacheData<List<RewardList>> GetRewards();

        /// <summary>
        /// Saves a list of rewards in the offline repository
        /// </summary>
        /// <param name="rewards">List of rewards</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveRewards(List<RewardList> rewards);

        /// <summary>
        /// Get a list of campaigns in the offline repository
        /// </summary>
        /// <returns>Returns a list of campaigns</returns>
        public CacheData<List<Campaign>> GetCampaigns();

        /// <summary>
        /// Saves a list of campaigns in the offline repository
        /// </summary>
        /// <param name="actions">List of campaigns</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveCampaigns(List<Campaign> actions);

        /// <summary>
        /// Get a user in the offline repository
        /// </summary>
        /// <returns>Return a user</returns>
        public CacheData<User> GetUser();

        /// <summary>
        /// Saves a user in the offline repository
        /// </summary>
        /// <param name="user">User</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveUser(User user);

        /// <summary>
        /// Gets a platform status in the offline repository
        /// </summary>
        /// <returns>Returns a platform status</returns>
        public CacheData<Status> GetStatus();

        /// <summary>
        /// Saves a platform status in the offline repository
        /// </summary>
        /// <param name="status">Platform status</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveStatus(Status status);

        /// <summary>
        /// Gets a platform statement in the offline repository
        /// </summary>
        /// <returns>Returns a platform statement</returns>
        public CacheData<Statement> GetStatement();

        /// <summary>
        /// Saves a platform statement in the offline repository
        /// </summary>
        /// <param name="statement">Platform statement</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveStatement(Statement statement);

        /// <summary>
        /// Gets the transactions for recent invoice uploads in the offline repository
        /// </summary>
        /// <returns>Returns a list of InvoiceTransactions</returns>
        public CacheData<InvoiceTransactionCacheData> GetInvoiceTransactions();

        /// <summary>
        /// Saves the transactions for recent invoice uploads in the offline repository
        /// </summary>
        /// <param name="invoiceTransactionData">List of InvoiceTransactions</param>
        public bool SaveInvoiceTransactions(InvoiceTransactionCacheData invoiceTransactionData);

        /// <summary>
        /// Gets the data of open invoice scans in the offline repository
        /// </summary>
        /// <returns>Returns a list of InvoiceScanCacheData</returns>
        public List<InvoiceScanCacheData> GetInvoiceScanCacheData();

        /// <summary>
        /// Gets the data and the documents of a open invoice scan in the offline repository
        /// </summary>
        /// <param name="id">Guid id of the invoice scan</param>
        /// <returns>Returns a InvoiceScanCacheData</returns>
        public InvoiceScanCacheData GetInvoiceScanCacheData(Guid id);

        /// <summary>
        /// Saves the data of a open invoice scan in the offline repository
        /// </summary>
        /// <param name="data">InvoiceScanGuiDataWithDocuments object</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveInvoiceScanCacheData(InvoiceScanGuiDataWithDocuments data);

        /// <summary>
        /// Removes the data and the documents of a open invoice scan in the offline repository
        /// </summary>
        /// <param name="id">Guid id of the open invoice scan</param>
        /// <returns>Returns true if successful</returns>
        public bool DeleteInvoiceScanCacheData(Guid id);

        /// <summary>
        /// Gets the document for an open invoice scan in the offline repository
        /// </summary>
        /// <param name="id">Guid id of the invoice scan</param>
        /// <returns>Returns a list of DocumentCacheData</returns>
        public List<DocumentCacheData> GetInvoiceScanDocumentCacheDataByProcessId(Guid id);

        /// <summary>
        /// Gets a document for an open invoice scan in the offline repository
        /// </summary>
        /// <param name="id">Guid id of the document</param>
        /// <returns>Returns a DocumentCacheData object with the invoice scan document</returns>
        public DocumentCacheData GetInvoiceScanDocumentCacheData(Guid id);

        /// <summary>
        /// Gets a temp instance of a invoice scan document cache data in the local storage.
        /// If invoice scan items are not yet submitted and have no existing record in the database,
        /// then they are saved temporarily in the local storage. This allows the user to
        /// add more invoice scan item and resubmit them again in a batch.
        /// This method retrieves the temp cache data of a specific invoice scan document.
        /// </summary>
        /// <param name="id">Guid id of the document</param>
        /// <returns>Returns a DocumentTempCacheData object with the invoice scan document</returns>
        public DocumentTempCacheData GetInvoiceScanDocumentTempCacheData(Guid id);

        /// <summary>
        /// Saves an open invoice scan document in the documentTempCache  in the offline repository
        /// </summary>
        /// <param name="documentTempCache">DocumentTempCacheData object</param>
        public bool SaveInvoiceScanDocumentTempCacheData(DocumentTempCacheData documentTempCache);

        /// <summary>
        /// Removes all invoice scan document in the documentTemp folder 
        /// </summary>
        /// <returns>Returns true if successful</returns>
        public bool DeleteInvoiceScanDocumentTempCacheData();

        /// <summary>
        /// Saves an image in the offline repository
        /// </summary>
        /// <param name="bytes">Image as byte array</param>
        /// <param name="imageId">Id of the image</param>
        /// <returns>Returns true if successful</returns>
        public bool SaveImage(byte[] bytes, string imageId);

        /// <summary>
        /// Removes one stored image by its id.
        /// </summary>
        public bool DeleteImage(string imageId);

        /// <summary>
        /// Reads a typed value stored under the key in the settings store.
        /// </summary>
        public T GetSettingsValue<T>(string key);
        /// <summary>
        /// The value comes first and the key second, the reverse of most key-value calls.
        /// </summary>
        public void SetSettingsValue<T>(T value, string key);

        /// <summary>
        /// Login values are kept apart from general settings, so they can be read and cleared on
        /// their own.
        /// </summary>
        public T GetLoginValue<T>(string key);
        public void SetLoginValue<T>(T value, string key);
    }
}
