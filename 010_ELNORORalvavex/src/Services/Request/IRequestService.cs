using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.Legal;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan;
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using ELNORO.Data.Models.Ralvavex.RequestData;
using ELNORO.Data.Models.Ralvavex.ResponseData;
using ELNORO.Data.Models.Support;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Models.InvoiceScan;
using User = ELNORO.Ralvavex.Models.User;
using UserAndToken = ELNORO.Ralvavex.Models.UserAndToken;
using Statement = ELNORO.Ralvavex.Models.Ralvavex.Statement;
using Status = ELNORO.Ralvavex.Models.Ralvavex.Status;
using RewardList = ELNORO.Ralvavex.Models.Ralvavex.RewardList;
using InvoiceTransaction = ELNORO.Ralvavex.Models.InvoiceScan.InvoiceTransaction;
using WelvaZoOffline = ELNORO.Ralvavex.Models.WelvaZoOffline;

namespace ELNORO.Ralvavex.Services.Request
{
    // Inside the namespace, so it wins over the application class ELNORO.Ralvavex.App.
    using App = ELNORO.Ralvavex.Models.App;

    /// <summary>
    /// Direct platform calls with no caching; per the method comments, a failure gives null, an
    /// empty result or a default value depending on the call.
    /// </summary>
    public interface IRequestService
    {
        /// <summary>
        /// Asynchron requests the platform status
        /// </summary>
        /// <returns>Returns a PlatformStatusOffline object</returns>
        public Task<WelvaZoOffline> GetPlatformStatus(bool checkInvoiceScan);

        /// <summary>
        /// Asynchron request a user id and password
        /// </summary>
        /// <param name="cardNum">CardNumber of user</param>
        /// <param name="pw">Password of user</param>
        /// <returns>Returns a UserAndToken instance with a user id and token on success, returns a instance with 'Error' TokenRequestResult on error</returns>
        public Task<UserAndToken> GetUserAndToken(string cardNum, string pw);

        /// <summary>
        /// Asynchron request a user from the platform
        /// </summary>
        /// <param name="cardNum">CardNumber of the user</param>
        /// <param name="token">Token</param>
        /// <returns>Returns a user instance on success, returns null on error</returns>
        public Task<User> GetUser(string cardNum, string token);

        /// <summary>
        /// Asynchron request a newsList from the platform
        /// </summary>
        /// <param name="contactId">User id</param>
        /// <param name="token">Token</param>
        /// <returns>Returns a list of newsItems on success, returns null on error</returns>
        public Task<List<NewsItem>> GetNewsList(string contactId, string token);

        /// <summary>
        /// Asynchron request a list of apps from the platform
        /// </summary>
        /// <returns>Returns a list of apps on success, returns null on error</returns>
        public Task<List<App>> GetApps();

        /// <summary>
        /// Asynchron request a appVersion from the platform
        /// </summary>
        /// <param name="updateNotification">DateTime of the last reminder. Resets the reminder interval for google play services</param>
        /// <returns>Returns an appVersion on success, returns a default instance on error</returns>
        public Task<AppVersion> GetAppVersion(DateTime updateNotification);

        /// <summary>
        /// Asynchron request a termsAndConditions from the platform
        /// </summary>
        /// <returns>Returns a termsAndConditions on success, returns an empty list on error</returns>
        public Task<List<Term>> GetTermsAndConditions();

        /// <summary>
        /// Asynchron request a appContentPage from the platform
        /// </summary>
        /// <returns>Returns an appContentPage on success, returns an empty on error</returns>
        public Task<List<AppContentPage>> GetAppContentPages();

        /// <summary>
        /// Asynchron request a platform status from the platform
        /// </summary>
        /// <returns>Returns a platform status on success, returns an empty on error</returns>
        public Task<ELNORO.Ralvavex.Models.Ralvavex.Status?> GetStatus(string customerId, string cardNumber);

        /// <summary>
        /// Asynchron request a platform statement from the platform
        /// </summary>
        /// <param name="memberId">Member id</param>
        /// <param name="contactId">Contact id</param>
        /// <param name="cardId">Card id</param>
        /// <param name="startDate">Date from</param>
        /// <param name="endDate">Date to</param>
        /// <returns>Returns a platform statement on success, returns null on error</returns>
        public Task<Statement> GetStatement(string memberId, string contactId, string cardId, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Submits an invoice scan.
        /// </summary>
        /// <param name="invoiceScanData">InvoiceScanData object with the invoice scan documents and the gui fields.</param>
        /// <returns>SubmitInvoiceResult</returns>
        public Task<SubmitInvoiceResult> SubmitInvoice(InvoiceScanData invoiceScanData);

        /// <summary>
        /// Requests the platform for the transactions for recent invoice uploads.
        /// </summary>
        /// <returns>Returns a list of <see cref="InvoiceTransaction"/></returns>
        public Task<List<InvoiceTransaction>> InvoiceTransactions(TransactionRequest transactionRequest);

        /// <summary>
        /// Requests the platform for the pdf of an invoice.
        /// </summary>
        /// <param name="invoicePdfRequest">InvoicePdfRequest</param>
        /// <returns>byte array of the pdf</returns>
        public Task<InvoicePdfResult> InvoicePdf(InvoicePdfRequest invoicePdfRequest);

        /// <summary>
        /// Asynchron request to register or unregister the token for push notifications on the app
        /// </summary>
        /// <param name="contactId">User id</param>
        /// <param name="deviceId">Token</param>
        /// <param name="register">True register, False unregister</param>
        /// <param name="token">Token</param>
        /// <returns>Returns true on success, false on error</returns>
        public Task<bool> UpdateChannelData(string contactId, string deviceId, bool register, string token);

        /// <summary>
        /// Asynchron request reward list from the platform
        /// </summary>
        /// <returns>Returns a reward list on success, returns null on error</returns>
        public Task<List<RewardList>?> GetRewards();

        /// <summary>
        /// Asynchron request campaigns list from the platform
        /// </summary>
        /// <returns>Returns a campaign list on success, returns null on error</returns>
        public Task<List<Campaign>?> GetCampaigns();

        /// <summary>
        /// Asynchron request joined campaigns list from the platform
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="accountId">Contact id</param>
        /// <returns>Returns a campaign list on success, returns null on error</returns>
        public Task<List<JoinedCampaign>> GetJoinedCampaigns(string accountId, string token);

        /// <summary>
        /// Asynchron update joined campaigns list from the platform
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="accountId">Contact id</param>
        /// <param name="campaigns">List of Campaigns</param>
        /// <returns>Returns a list of JoinedCampaigns on success, returns null on error</returns>
        public Task<List<JoinedCampaign>> UpdateJoinedCampaigns(string accountId, List<JoinedCampaign> campaigns, string token);

        /// <summary>
        /// Asks the platform whether a cashback order is restricted for the given request data.
        /// </summary>
        public Task<ArticleOrderRestrictionResponseData> GetCashbackOrderRestriction(CashbackOrderRestrictionRequestData requestData);


        /// <summary>
        /// Asynchron request for bonus point table from the platform
        /// </summary>
        /// <returns>Returns the bonus point table</returns>
        public Task<RalvavexBonusPointTable?> GetBonusPointsTable();

        /// <summary>
        /// Asynchron download of a file
        /// </summary>
        /// <param name="url">Url</param>
        /// <returns>Returns file as byte array</returns>
        public Task<byte[]?> DownloadData(string url);

        /// <summary>
        /// Creates an activity for Ralvavex campaigns to the user in WelvaZo
        /// </summary>
        /// <param name="activity">Activity object</param>
        /// <returns>Returns true if successful</returns>
        public Task<bool> ActivityCreate(Activity activity);

        /// <summary>
        /// Creates an activity for Ralvavex cashback to the user in WelvaZo
        /// </summary>
        /// <param name="cashback">Cashback object</param>
        /// <returns>Returns true if successful</returns>
        public Task<bool> Cashback(Cashback cashback);

        /// <summary>
        /// The result is nullable, so callers must handle a missing response.
        /// </summary>
        public Task<PlaceOrderResponseData?> CashbackOrder(PlaceCashbackOrderRequestData requestData);

        /// <summary>
        /// Tells whether the platform can be reached, so callers can fall back to the cache.
        /// </summary>
        public bool IsReachable();
    }
}
