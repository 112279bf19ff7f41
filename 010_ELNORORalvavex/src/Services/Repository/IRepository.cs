using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.Legal;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using ELNORO.Data.Models.Ralvavex.ResponseData;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using ELNORO.Data.Models.Support;
using ELNORO.Ralvavex.Models.Interfaces;
using User = ELNORO.Ralvavex.Models.User;
using Statement = ELNORO.Ralvavex.Models.Ralvavex.Statement;
using Status = ELNORO.Ralvavex.Models.Ralvavex.Status;
using RewardList = ELNORO.Ralvavex.Models.Ralvavex.RewardList;
using WelvaZoOffline = ELNORO.Ralvavex.Models.WelvaZoOffline;

namespace ELNORO.Ralvavex.Services.Repository
{
    // Inside the namespace, so it wins over the application class ELNORO.Ralvavex.App.
    using App = ELNORO.Ralvavex.Models.App;

    /// <summary>
    /// Combines the offline cache with platform requests; Get reads the cache, GetUpdated fetches
    /// from the platform, and Update refreshes without returning data.
    /// </summary>
    public interface IRepository
    {
        #region News

        /// <summary>
        /// Cached news only, with no request to the platform.
        /// </summary>
        CacheData<List<NewsItem>> GetNewsList();

        /// <summary>
        /// Asynchron newsList update
        /// </summary>
        /// <param name="forceUpdate">Forcing update with ignoring 5-minutes-cache-timer</param>
        /// <returns>Returns a List of NewsItems on success, returns null on error</returns>
        Task<List<NewsItem>> GetUpdatedNewsList(bool forceUpdate);

        /// <summary>
        /// With delete set to true, the new-items count is cleared instead of recounted.
        /// </summary>
        void TriggerNewsListNewCount(bool delete = false);

        /// <summary>
        /// Returns nothing, so callers cannot await the refresh or see whether it failed.
        /// </summary>
        void UpdateNewsList(bool forceUpdate);

        /// <summary>
        /// Marks one news item as read.
        /// </summary>
        void MarkNewsItemRead(NewsItem newsItem);

        /// <summary>
        /// Marks every news item as read.
        /// </summary>
        void MarkAllNewsItemsRead();

        /// <summary>
        /// Clears the count of new news items.
        /// </summary>
        void DeleteNewCount();
        #endregion News

        #region Apps
        /// <summary>
        /// Cached app list only, with no request to the platform.
        /// </summary>
        CacheData<List<App>> GetAppList();

        /// <summary>
        /// Asynchron appList update
        /// </summary>
        /// <param name="forceUpdate">Forcing update with ignoring 5-minutes-cache-timer</param>
        /// <returns>Returns a List of apps on success, returns null on error</returns>
        Task<List<App>> GetUpdatedAppList(bool forceUpdate);

        /// <summary>
        /// Refreshes the cached app list; force skips the cache timer.
        /// </summary>
        void UpdateAppList(bool forceUpdate);
        #endregion Apps

        #region AppUpdate
        /// <summary>
        /// Cached app version only, with no request to the platform.
        /// </summary>
        CacheData<AppVersion> GetAppUpdate();

        /// <summary>
        /// Asynchron appUpdate update
        /// </summary>
        /// <returns>Returns a appVersion on success, returns null on error</returns>
        Task<AppVersion> GetUpdatedAppUpdate();

        /// <summary>
        /// Refreshes the cached app version without returning it.
        /// </summary>
        void UpdateAppUpdate(bool forceUpdate);

        /// <summary>
        /// Clears the cached app version.
        /// </summary>
        void DeleteAppUpdate();
        #endregion AppUpdate

        #region TermsAndConditions
        /// <summary>
        /// Cached terms only, with no request to the platform.
        /// </summary>
        CacheData<List<Term>> GetTermsAndConditions();

        /// <summary>
        /// Asynchron termsAndConditions update
        /// </summary>
        /// <returns>Returns a list of termsAndConditions on success, returns null on error</returns>
        Task<List<Term>> GetUpdatedTermsAndConditions();

        /// <summary>
        /// Refreshes the cached terms without returning them.
        /// </summary>
        void UpdateTermsAndConditions(bool forceUpdate);
        #endregion TermsAndConditions

        #region AppContentPages

        /// <summary>
        /// Cached content pages only, with no request to the platform.
        /// </summary>
        CacheData<List<AppContentPage>> GetAppContentPages();

        /// <summary>
        /// Asynchron appContentPages update
        /// </summary>
        /// <returns>Returns a list of appContentPages on success, returns null on error</returns>
        Task<List<AppContentPage>> GetUpdatedAppContentPages();

        /// <summary>
        /// Updates the app content pages in the offline repository
        /// </summary>
        /// <param name="forceUpdate">Forcing update with ignoring 1-hour-cache-timer</param>
        /// <param name="message">Shows a progressbar if the update takes longer than a second</param>
        void UpdateAppContentPages(bool forceUpdate, bool message);

        #endregion AppContentPages

        #region Campaigns

        /// <summary>
        /// Cached campaigns only, with no request to the platform.
        /// </summary>
        CacheData<List<Campaign>> GetCampaigns();

        /// <summary>
        /// Asynchron campaign list update
        /// </summary>
        /// <param name="forceUpdate">Forcing update with ignoring 1-hour-cache-timer</param>
        /// <returns>Returns a List of campaigns on success, returns null on error</returns>
        Task<List<Campaign>> GetUpdatedCampaigns(bool forceUpdate);

        /// <summary>
        /// Refreshes the cached campaigns without returning them.
        /// </summary>
        void UpdateCampaigns(bool forceUpdate);

        /// <summary>
        /// Campaigns the member has joined, read from the platform rather than the cache.
        /// </summary>
        Task<List<JoinedCampaign>> GetJoinedCampaigns();

        /// <summary>
        /// Sends the changed join states and returns the resulting list.
        /// </summary>
        Task<List<JoinedCampaign>> UpdateJoinedCampaigns(List<JoinedCampaign> campaigns);

        /// <summary>
        /// Bonus point table read from the platform.
        /// </summary>
        Task<RalvavexBonusPointTable> GetBonusPointsTable();
        #endregion Campaigns

        #region Download

        /// <summary>
        /// Returns the downloaded file as bytes.
        /// </summary>
        Task<byte[]> GetDownloadData(string url);
        /// <summary>
        /// Downloads the file and stores it under the key, returning nothing.
        /// </summary>
        void DownloadData(string url, string key);

        #endregion Download

        #region Cashback

        /// <summary>
        /// Points and payout are separate values; the result tells apart a lack of points, a wait
        /// period, user data errors and burn errors.
        /// </summary>
        Task<CashbackState> CashbackOrder(string iban, int bonusPoints, long payout);

        /// <summary>
        /// Cached rewards only, with no request to the platform.
        /// </summary>
        CacheData<List<RewardList>> GetRewards();

        /// <summary>
        /// Get the updated reward list
        /// </summary>
        /// <param name="forceUpdate">Forcing update with ignoring 1-hour-cache-timer</param>
        /// <returns>Returns an instance of RewardList</returns>
        Task<List<RewardList>> GetUpdatedRewards(bool forceUpdate);

        /// <summary>
        /// Refreshes the cached rewards without returning them.
        /// </summary>
        void UpdateRewards(bool forceUpdate);

        /// <summary>
        /// Asks whether a cashback order is currently allowed for the member.
        /// </summary>
        public Task<ArticleOrderRestrictionResponseData> GetCashbackOrderRestriction();

        #endregion Cashback

        #region User

        /// <summary>
        /// Cached user only, with no request to the platform.
        /// </summary>
        CacheData<User> GetUser();

        /// <summary>
        /// Get the updated user object
        /// </summary>
        /// <returns>Returns an instance of a user object</returns>
        Task<IUser> GetUpdatedUser();

        /// <summary>
        /// Ask the platform for a user update
        /// </summary>
        /// <returns>Return success state</returns>
        Task<bool> UpdateUser();

        /// <summary>
        /// Saves the user status list for offline and login
        /// </summary>
        /// <param name="statusList">List of user status</param>
        void UpdateUserStatus(List<UserStatus> statusList);
        #endregion User

        #region Activity

        /// <summary>
        /// Sends an activity and reports how it was created.
        /// </summary>
        Task<ActivityCreateResult> ActivityCreate(Activity activity);

        /// <summary>
        /// Cashback and promotion code requests are linked to the joined campaign they belong to.
        /// </summary>
        Task<ActivityCreateResult> Cashback(Cashback cashback, JoinedCampaign campaign);
        Task<ActivityCreateResult> PromotionCode(Activity activity, JoinedCampaign campaign);

        /// <summary>
        /// Tells whether the session token can still be used.
        /// </summary>
        bool TokenValid();

        #endregion Activity

        #region Ralvavex

        /// <summary>
        /// Read the cached platform status
        /// </summary>
        /// <returns>Returns a CacheData object with a platform status</returns>
        CacheData<ELNORO.Ralvavex.Models.Ralvavex.Status> GetStatus();

        /// <summary>
        /// Asynchron request platform status from the RalvavexPlatform
        /// </summary>
        /// <param name="forceUpdate">Forcing update with ignoring 1-hour-cache-timer</param>
        /// <returns>Returns a platform status object</returns>
        Task<ELNORO.Data.Models.Ralvavex.Status> GetUpdatedStatus(bool forceUpdate);

        /// <summary>
        /// Updates the cached platform status
        /// </summary>
        void UpdateStatus(bool forceUpdate);

        /// <summary>
        /// Asynchron force status update[Invoice Scan maximum counter]
        /// </summary>
        /// <returns>Returns true if update was successful</returns>
        Task<bool> ForceUpdateStatus();

        /// <summary>
        /// Read the cached platform statement
        /// </summary>
        /// <returns>Returns a CacheData object with a platform statement</returns>
        CacheData<Statement> GetStatement();

        /// <summary>
        /// Asynchron request platform statement from the RalvavexPlatform
        /// </summary>
        /// <param name="startDate">Date from</param>
        /// <param name="endDate">Date to</param>
        /// <returns>Returns a platform statement object</returns>
        Task<Statement> GetUpdatedStatement(DateTime startDate, DateTime endDate);

        /// <summary>
        /// Updates the cached platform statement
        /// </summary>
        /// <param name="startDate">Date from</param>
        /// <param name="endDate">Date to</param>
        void UpdateStatement(DateTime startDate, DateTime endDate, bool forceUpdate);

        /// <summary>
        /// Requests the platform for the pdf of an invoice.
        /// </summary>
        /// <param name="invoiceId">The numeric invoice id</param>
        /// <returns>InvoicePdfResult obj</returns>
        Task<InvoicePdfResult> InvoicePdf(string invoiceId);

        /// <summary>
        /// Read the cached transactions for recent invoice uploads
        /// </summary>
        /// <returns>Returns a CacheData object with a list of InvoiceTransactions</returns>
        CacheData<InvoiceTransactionCacheData> GetInvoiceTransactions();

        /// <summary>
        /// Asynchron request transactions for recent invoice uploads from the RalvavexPlatform
        /// </summary>
        /// <param name="startDate">Date from</param>
        /// <param name="endDate">Date to</param>
        /// <returns>Returns a list of InvoiceTransactions</returns>
        Task<InvoiceTransactionCacheData> GetUpdatedInvoiceTransactions(DateTime startDate, DateTime endDate, bool forceUpdate);

        /// <summary>
        /// Updates the cached transactions for recent invoice uploads
        /// </summary>
        /// <param name="startDate">Date from</param>
        /// <param name="endDate">Date to</param>
        void UpdateInvoiceTransactions(DateTime startDate, DateTime endDate, bool forceUpdate);

        /// <summary>
        /// Read the cached invoice scan data
        /// </summary>
        /// <returns>Return a list of InvoiceScanCacheData</returns>
        List<InvoiceScanCacheData> GetInvoiceScanCacheData();

        /// <summary>
        /// Saves the cached invoice scan data and the documents
        /// </summary>
        /// <param name="data">InvoiceScanGuiDataWithDocuments object</param>
        void AddOrUpdateInvoiceScanCacheData(InvoiceScanGuiDataWithDocuments data);

        /// <summary>
        /// Deletes the cached invoice scan data and the documents
        /// </summary>
        /// <param name="id">Guid id of the invoice scan</param>
        void DeleteInvoiceScanCacheData(Guid id);

        /// <summary>
        /// Gets the cached invoice scan document files belonging to a specific <paramref name="processId"/>
        /// </summary>
        /// <param name="processId">Id belonging to a invoice scan submitted by the user</param>
        /// <returns>List of DocumentCacheData</returns>
        List<DocumentCacheData> GetInvoiceScanDocumentCacheDataByProcessId(Guid processId);

        /// <summary>
        /// Read the cached invoice scan document
        /// </summary>
        /// <param name="id">Guid id of the document</param>
        /// <returns>Return a DocumentCacheData object with the document as byte array</returns>
        DocumentCacheData GetInvoiceScanDocumentCacheData(Guid id);

        /// <summary>
        /// Gets a temp instance of a invoice scan document cache data in the local storage.
        /// If invoice scan items are not yet submitted and have no existing record in the database,
        /// then they are saved temporarily in the local storage. This allows the user to
        /// add more invoice scan item and resubmit them again in a batch.
        /// This method retrieves the temp cache data of a specific invoice scan document.
        /// </summary>
        /// <param name="id">Guid id of the document</param>
        /// <returns>Returns a DocumentTempCacheData object with the invoice scan document</returns>
        DocumentTempCacheData GetInvoiceScanDocumentTempCacheData(Guid id);

        /// <summary>
        /// Saves an open invoice scan document in the documentTempCache  in the offline repository
        /// </summary>
        /// <param name="documentTempCache">DocumentTempCacheData object</param>
        bool SaveInvoiceScanDocumentTempCacheData(DocumentTempCacheData documentTempCache);

        /// <summary>
        /// Removes all invoice scan document in the documentTemp folder 
        /// </summary>
        /// <returns>Returns true if successful</returns>
        bool DeleteInvoiceScanDocumentTempCacheData();

        /// <summary>
        /// Submits an invoice scan to the platform
        /// </summary>
        /// <param name="data">InvoiceScanGuiDataWithDocuments</param>
        /// <returns>Returns SubmitInvoiceResult</returns>
        Task<SubmitInvoiceResult> SubmitInvoice(InvoiceScanGuiDataWithDocuments data);

        #endregion Ralvavex

        #region Channel

        /// <summary>
        /// Registers a token to the platform
        /// </summary>
        /// <param name="deviceId">Token from firebase</param>
        /// <returns>Returns true if successful</returns>
        Task<bool> RegisterPush(string deviceId);

        /// <summary>
        /// Unregisters a token to the platform
        /// </summary>
        /// <param name="deviceId">Token from firebase</param>
        /// <returns>Returns true if successful</returns>
        Task<bool> UnRegisterPush(string deviceId);

        #endregion Channel

        #region Platform
        /// <summary>
        /// Asynchron requests the platform status
        /// </summary>
        /// <param name="checkInvoiceScan">Enables or disables the check if the user is allowed to use invoice scanning</param>
        /// <returns>Returns a 'WelvaZoOffline' object</returns>
        Task<WelvaZoOffline> GetPlatformStatus(bool checkInvoiceScan);

        /// <summary>
        /// Cached image by id; the url is used to fetch the image when it is not cached.
        /// </summary>
        Task<CacheData<byte[]>> GetImage(string imageId, string url);

        /// <summary>
        /// Returns only the image bytes, without cache data around them.
        /// </summary>
        Task<byte[]> GetImageAsync(string imageId, string url);

        /// <summary>
        /// Synchronous read from the cache only.
        /// </summary>
        byte[] GetImage(string imageId);
        #endregion Platform
    }
}
