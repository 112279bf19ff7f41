/*
 * Wraps the backend's HTTP endpoints for the app. Each public method builds a sub-path, often with
 * escaped identifiers, and sometimes a request body, then calls one of two private helpers. Post
 * and Get add the sub-path to SettingsService.WelvaZoServiceUrl, attach Basic credentials when
 * both are configured, apply a per-request timeout, and deserialize the JSON reply with
 * Newtonsoft. Every request goes through one lazily created HttpClient. Failures do not reach
 * callers as exceptions: they come back as null, false, SubmitInvoiceResult.Error or an offline
 * status carrying a German message. Device and app details are read once in the constructor and
 * sent with both login calls.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.WelvaZo.Authentication;
using ELNORO.Data.Models.Legal;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan;
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using ELNORO.Data.Models.Ralvavex.RequestData;
using ELNORO.Data.Models.Ralvavex.ResponseData;
using ELNORO.Data.Models.Support;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.Settings;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Activity = ELNORO.Data.Models.Support.Activity;
using User = ELNORO.Ralvavex.Models.User;
using UserAndToken = ELNORO.Ralvavex.Models.UserAndToken;
using Statement = ELNORO.Ralvavex.Models.Ralvavex.Statement;
using Status = ELNORO.Ralvavex.Models.Ralvavex.Status;
using RewardList = ELNORO.Ralvavex.Models.Ralvavex.RewardList;
using InvoiceTransaction = ELNORO.Ralvavex.Models.InvoiceScan.InvoiceTransaction;
using WelvaZoOffline = ELNORO.Ralvavex.Models.WelvaZoOffline;

namespace ELNORO.Ralvavex.Services.Request;
// Inside the namespace, so it wins over the application class ELNORO.Ralvavex.App.
using App = ELNORO.Ralvavex.Models.App;

/// <summary>
/// Holds no per-call state. Apart from the HttpClient that is created on first use, every field is
/// set once and then only read, so one instance can serve any sequence of calls.
/// </summary>
public class RequestService : IRequestService
{
    /// <summary>
    /// The four string fields are captured once at construction and copied into LoginStats by
    /// GetUserAndToken and GetUser.
    /// </summary>
    private readonly string _device;
    private readonly string _operatingSystem;
    private readonly string _appVersion;
    private readonly string _appType;
    private readonly IConnectivity _connectivity;
    /// <summary>
    /// Created on first use and reused by Post, Get and DownloadData. Its default Accept header
    /// asks for JSON on every request, including plain file downloads.
    /// </summary>
    private readonly Lazy<HttpClient> _httpClient = new(() => new HttpClient { DefaultRequestHeaders = { Accept = { new MediaTypeWithQualityHeaderValue("application/json") } } });
    /// <summary>
    /// Default per-request limit, used whenever a caller of Post or Get passes no timeout.
    /// </summary>
    private readonly TimeSpan _timeout = TimeSpan.FromSeconds(60);

    public RequestService(IConnectivity connectivity)
    {
        // The OS string joins the platform name and its version, separated by one space.
        _operatingSystem = $"{DeviceInfo.Platform} {DeviceInfo.Version}";
        _appVersion = AppInfo.VersionString;
        _appType = SettingsService.AppServiceType;
        _device = DeviceInfo.Model;
        _connectivity = connectivity;
    }

    public async Task<WelvaZoOffline> GetPlatformStatus(bool checkInvoiceScan)
    {
        try
        {
            // Returns without any request when the device reports no internet access, so the
            // server's maintenance flags are never consulted offline.
            if (_connectivity.NetworkAccess != NetworkAccess.Internet)
                return new WelvaZoOffline
                {
                    Connectivity = false,
                    DisplayText = "Keine Verbindung möglich! Bitte überprüfen Sie ihre Internetverbindung und versuchen Sie es erneut."
                };

            // Get has no try/catch of its own, so a network error, timeout or bad JSON lands in
            // the catch below.
            var offline = await Get<WelvaZoOffline>("Auth/WelvaZoOffline/");

            if (offline != null)
            {
                // Connectivity true means the server answered, even if a maintenance flag is set.
                // When no flag matches, DisplayText keeps whatever value came from the server.
                offline.Connectivity = true;

                // The order sets the priority. A whole-platform outage wins over a Ralvavex outage,
                // which wins over an invoice-scan outage. Only the first match sets DisplayText,
                // and a server-supplied text is preferred over the built-in German fallback.
                if (offline.PlatformOffline)
                {
                    offline.DisplayText = !string.IsNullOrWhiteSpace(offline.PlatformText) ? offline.PlatformText : "Das Kunden-System befindet sich aktuell im Wartungsmodus. Bitte versuchen Sie es später erneut.";
                }
                else if (offline.RalvavexOffline)
                {
                    offline.DisplayText = !string.IsNullOrWhiteSpace(offline.RalvavexText) ? offline.RalvavexText : "Ralvavex befindet sich aktuell im Wartungsmodus. Bitte versuchen Sie es später erneut.";
                }
                else if (checkInvoiceScan && offline.InvoiceScanOffline)
                {
                    offline.DisplayText = !string.IsNullOrWhiteSpace(offline.InvoiceScanText) ? offline.InvoiceScanText : "Der Rechnugsscan befindet sich aktuell im Wartungsmodus. Bitte versuchen Sie es später erneut.";
                }
            }
            else
            {
                // A null result means a non-success status or a literal null body. It is reported
                // the same way as an exception.
                offline = new WelvaZoOffline
                {
                    Connectivity = false,
                    DisplayText = "Es ist ein technisches Problem aufgetreten! Bitte versuchen Sie es später erneut."
                };
            }

            return offline;
        }
        catch (Exception)
        {
            return new WelvaZoOffline
            {
                Connectivity = false,
                DisplayText = "Es ist ein technisches Problem aufgetreten! Bitte versuchen Sie es später erneut."
            };
        }
    }

    public async Task<UserAndToken?> GetUserAndToken(string userName, string pw)
    {
        try
        {
            // The body carries the card number, password and device stats. The reply is
            // deserialized as UserAndToken, and any failure gives null.
            var login = new ELNORO.Data.Models.WelvaZo.Authentication.Login
            {
                CardNum = userName,
                Password = pw,
                LoginStats = new LoginStats
                {
                    AppType = _appType,
                    AppVersion = _appVersion,
                    Device = _device,
                    OperatingSystem = _operatingSystem
                }
            };

            return await Post<UserAndToken>("User/UserAndToken/", login);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<User?> GetUser(string cardNum, string token)
    {
        // EscapeDataString keeps the value inside one path segment; for example "12 34" becomes
        // "12%2034" and a slash becomes "%2F".
        var subUrl = $"User/UserData/{Uri.EscapeDataString(cardNum)}/";

        var login = new LoginToken
        {
            CardNum = cardNum,
            Token = token,
            LoginStats = new LoginStats
            {
                AppType = _appType,
                AppVersion = _appVersion,
                Device = _device,
                OperatingSystem = _operatingSystem
            }
        };

        try
        {
            return await Post<User>(subUrl, login);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<NewsItem>?> GetNewsList(string contactId, string token)
    {
        var subUrl = $"News/WelvaZoRalvavexNewsList/{Uri.EscapeDataString(contactId)}/";

        try
        {
            // The token alone is the body. Newtonsoft serializes a string as a quoted JSON
            // literal, so abc is sent as "abc".
            return await Post<List<NewsItem>>(subUrl, token);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<App>?> GetApps()
    {
        try
        {
            return await Get<List<App>>("App/WelvaZoRalvavexApps/");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<AppVersion?> GetAppVersion(DateTime updateNotification)
    {
        // Any platform other than iOS is reported to the server as Android.
        var platform = DeviceInfo.Platform == DevicePlatform.iOS ? "iOS" : "Android";

        // InvariantCulture formats the date as MM/dd/yyyy HH:mm:ss. UrlEncode then turns spaces
        // into "+", slashes into "%2F" and colons into "%3A", so the value stays a single query
        // parameter.
        var subUrl = $"App/WelvaZoRalvavexVersion/?os={platform}&updateNotification={WebUtility.UrlEncode(updateNotification.ToString(CultureInfo.InvariantCulture))}";

        try
        {
            return await Get<AppVersion>(subUrl);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<Term>?> GetTermsAndConditions()
    {
        try
        {
            return await Get<List<Term>>("Legal/RalvavexTermsAndConditions/");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<AppContentPage>?> GetAppContentPages()
    {
        try
        {
            return await Get<List<AppContentPage>>("App/AppPages/Ralvavex");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<Statement?> GetStatement(string memberId, string contactId, string cardId, DateTime startDate, DateTime endDate)
    {
        // The date range goes in the JSON body in Newtonsoft's default ISO 8601 date format, not
        // in the URL.
        const string subUrl = "Ralvavex/GetRalvavexData/";

        var request = new StatementRequest
        {
            CardId = cardId,
            ContactId = contactId,
            StartDate = startDate,
            EndDate = endDate,
            MemberId = memberId
        };

        try
        {
            return await Post<Statement>(subUrl, request);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<RewardList>?> GetRewards()
    {
        try
        {
            return await Get<List<RewardList>>("Ralvavex/GetRewards/");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<Campaign>?> GetCampaigns()
    {
        try
        {
            // Asks for actions with the cashback query flag set to true.
            return await Get<List<Campaign>>("Ralvavex/GetActions/?cashback=true");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<JoinedCampaign>?> GetJoinedCampaigns(string accountId, string token)
    {
        var subUrl = $"User/JoinedCampaigns/{Uri.EscapeDataString(accountId)}/";

        try
        {
            // As in GetNewsList, the token is the whole body, sent as a JSON string.
            return await Post<List<JoinedCampaign>>(subUrl, token);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<List<JoinedCampaign>?> UpdateJoinedCampaigns(string accountId, List<JoinedCampaign> campaigns, string token)
    {
        const string subUrl = "User/UpdateJoinedCampaigns/";

        // Here the token travels inside the body object as TokenString, next to the full campaign
        // list being sent.
        var data = new JoinedCampaignRequestData
        {
            AccountId = accountId,
            JoinedCampaigns = campaigns,
            TokenString = token
        };

        try
        {
            return await Post<List<JoinedCampaign>>(subUrl, data);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Sends the caller's request object unchanged and returns the server's restriction data, or
    /// null on any failure.
    /// </summary>
    public async Task<ArticleOrderRestrictionResponseData?> GetCashbackOrderRestriction(CashbackOrderRestrictionRequestData requestData)
    {
        const string subUrl = "Ralvavex/CashbackOrderRestriction/";

        try
        {
            return await Post<ArticleOrderRestrictionResponseData>(subUrl, requestData);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<RalvavexBonusPointTable?> GetBonusPointsTable()
    {
        try
        {
            return await Get<RalvavexBonusPointTable>("Ralvavex/GetBonusPointsTable/");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<SubmitInvoiceResult> SubmitInvoice(InvoiceScanData invoiceScanData)
    {
        try
        {
            // Invoice uploads get 240 s instead of the 60 s default. A failure inside Post yields
            // null, which is reported as SubmitInvoiceResult.Error, as a caught exception is.
            return await Post<SubmitInvoiceResult?>("InvoiceScan/SubmitInvoice/", invoiceScanData, TimeSpan.FromSeconds(240)) ?? SubmitInvoiceResult.Error;
        }
        catch (Exception)
        {
            return SubmitInvoiceResult.Error;
        }
    }

    public async Task<List<InvoiceTransaction>?> InvoiceTransactions(TransactionRequest transactionRequest)
    {
        const string subUrl = "InvoiceScan/InvoiceTransactions/";

        try
        {
            return await Post<List<InvoiceTransaction>>(subUrl, transactionRequest);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<InvoicePdfResult?> InvoicePdf(InvoicePdfRequest invoicePdfRequest)
    {
        const string subUrl = "InvoiceScan/InvoicePdf/";

        try
        {
            // PDF generation gets 120 s rather than the 60 s default. As with every Post call,
            // failures come back as null.
            return await Post<InvoicePdfResult>(subUrl, invoicePdfRequest, TimeSpan.FromSeconds(120));
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<Status?> GetStatus(string customerId, string cardNumber)
    {
        // The query values are form-encoded with WebUtility.UrlEncode, so a space becomes "+",
        // unlike the %20 produced by path segments elsewhere.
        var subUrl = $"Ralvavex/GetStatus/?customerId={WebUtility.UrlEncode(customerId)}&cardNumber={WebUtility.UrlEncode(cardNumber)}";

        try
        {
            return await Get<Status>(subUrl);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public async Task<bool> UpdateChannelData(string contactId, string deviceId, bool register, string token)
    {
        string action;

        // The platform picks the endpoint family, and register chooses between the Reg and UnReg
        // prefix.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            action = register ? "RegRalvavexPushAndroid" : "UnRegRalvavexPushAndroid";
        }
        else if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            action = register ? "RegRalvavexPushAppleFirebase" : "UnRegRalvavexPushAppleFirebase";
        }
        else
        {
            // On any other platform the action is empty, so the path becomes "Push//" followed by
            // the contact id.
            action = string.Empty;
        }

        var subUrl = $"Push/{action}/{Uri.EscapeDataString(contactId)}/?deviceId={WebUtility.UrlEncode(deviceId)}";

        try
        {
            // False covers a server reply of false, a failed status, a literal null body and an
            // exception, so callers cannot tell these apart.
            return await Post<bool>(subUrl, token);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public async Task<bool> ActivityCreate(Activity activity)
    {
        const string subUrl = "Activity/ActivityCreate/";

        try
        {
            // Gives the same bool result as UpdateChannelData: false for a refusal or for any
            // failure.
            return await Post<bool>(subUrl, activity);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public async Task<bool> Cashback(Cashback cashback)
    {
        const string subUrl = "Activity/Cashback/";

        try
        {
            // Posts the cashback object as JSON. The same bool rules apply: false also stands for
            // any failure.
            return await Post<bool>(subUrl, cashback);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public async Task<PlaceOrderResponseData?> CashbackOrder(PlaceCashbackOrderRequestData requestData)
    {
        const string subUrl = "Ralvavex/CashbackOrder/";

        try
        {
            // Returns the server's order reply, or null when Post fails or the body is null.
            return await Post<PlaceOrderResponseData>(subUrl, requestData);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public bool IsReachable()
    {
        try
        {
            // Reads the static Connectivity API, not the injected _connectivity instance that
            // GetPlatformStatus uses.
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
        catch
        {
            // A platform query that throws is treated as unreachable.
            return false;
        }
    }

    /// <summary>
    /// Returns null for an empty or malformed URL, a non-HTTP(S) scheme or a failed download. The
    /// request uses the shared client but sends no Basic credentials and uses no custom timeout.
    /// </summary>
    public async Task<byte[]?> DownloadData(string url)
    {
        if (string.IsNullOrEmpty(url)) return null;

        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return null;
        if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;

        try
        {
            // GetByteArrayAsync throws on a non-success status, and the catch below turns that
            // into null.
            return await _httpClient.Value.GetByteArrayAsync(uri);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Sends data as a UTF-8 JSON POST and deserializes the reply into T. Every exception,
    /// including a timeout cancellation, is swallowed and returned as default.
    /// </summary>
    private async Task<T?> Post<T>(string dataUrl, object data, TimeSpan? timeout = null)
    {
        try
        {
            // Plain concatenation adds no separator, so the base URL has to end where sub-paths
            // such as "User/UserData/" can follow directly.
            var url = SettingsService.WelvaZoServiceUrl + dataUrl;
            var httpClient = _httpClient.Value;

            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

            using var requestMessage = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = content
            };

            if (!string.IsNullOrWhiteSpace(SettingsService.WelvaZoServiceUser) && !string.IsNullOrWhiteSpace(SettingsService.WelvaZoServicePassword))
            {
                // The header is built fresh on every request from the current settings. For
                // example, user "u" and password "p" give the ASCII bytes of "u:p", encoded as
                // "dTpw".
                requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(SettingsService.WelvaZoServiceUser + ":" + SettingsService.WelvaZoServicePassword)));
            }
            
            // One token covers both sending the request and reading the body, so the limit applies
            // to the whole exchange.
            using var cts = new CancellationTokenSource(timeout ?? _timeout);

            using var response = await httpClient.SendAsync(requestMessage, cts.Token);

            // A failed status returns default without throwing; the status code is not passed on.
            if (!response.IsSuccessStatusCode) return default;

            var responseStr = await response.Content.ReadAsStringAsync(cts.Token);
            
            // A body of the literal "null" (in any letter case) maps to default before
            // deserializing, so callers get null for reference types and nullable values, and
            // false for bool.
            if (responseStr.ToLower().Equals("null")) return default;

            // Malformed JSON or a type mismatch throws here and is caught below, so it also
            // becomes default.
            return JsonConvert.DeserializeObject<T>(responseStr);
        }
        catch (Exception)
        {
            return default;
        }
    }

    /// <summary>
    /// Works like Post but with no body and no try/catch, so exceptions reach the caller. Every
    /// public caller wraps the call in its own try block.
    /// </summary>
    private async Task<T?> Get<T>(string dataUrl, TimeSpan? timeout = null)
    {
        var url = SettingsService.WelvaZoServiceUrl + dataUrl;

        var httpClient = _httpClient.Value;
        using var requestMessage = new HttpRequestMessage(HttpMethod.Get, url);

        if (!string.IsNullOrWhiteSpace(SettingsService.WelvaZoServiceUser) && !string.IsNullOrWhiteSpace(SettingsService.WelvaZoServicePassword))
        {
            requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(SettingsService.WelvaZoServiceUser + ":" + SettingsService.WelvaZoServicePassword)));
        }

        using var cts = new CancellationTokenSource(timeout ?? _timeout);

        using var response = await httpClient.SendAsync(requestMessage, cts.Token);

        // As in Post, any non-success status gives default, with no exception and no status code.
        if (!response.IsSuccessStatusCode) return default;

        var responseStr = await response.Content.ReadAsStringAsync(cts.Token);

        // A literal null body, in any letter case, returns default without deserializing.
        if (responseStr.ToLower().Equals("null")) return default;

        return JsonConvert.DeserializeObject<T>(responseStr);
    }
}
