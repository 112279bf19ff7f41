/*
 * Gives the app one access point for the customer data it shows: news, the app list, app update
 * info, terms, content pages, rewards, campaigns, status, statements, invoice scans, the user
 * record, support requests, cashback, push registration and images. For most data kinds there are
 * three methods. A cached getter returns whatever the caching service holds. A GetUpdated method
 * refreshes the cache when forced or when the cache is stale, then re-reads it. A fire-and-forget
 * Update method reports the outcome through a WeakReferenceMessenger message. Refreshes that need
 * a login first go through CheckToken, which reuses a token with more than ten minutes left and
 * otherwise renews it through the login service. A password reset or invalid token is broadcast as
 * a message instead of fetching, and when the service is unreachable most of these refreshes
 * report success without fetching, so callers fall back to the cached copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.Legal;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using ELNORO.Data.Models.Ralvavex.RequestData;
using ELNORO.Data.Models.Ralvavex.ResponseData;
using ELNORO.Data.Models.Support;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Messages;
using ELNORO.Ralvavex.Models;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.Services.BadgeCounter;
using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.Services.Login;
using ELNORO.Ralvavex.Services.Request;
using ELNORO.Ralvavex.Services.Settings;
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using CommunityToolkit.Maui.ApplicationModel;
using CommunityToolkit.Mvvm.Messaging;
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
    /// Holds no state of its own besides the injected services. Shared effects go through the
    /// caching service, the settings object, the static BadgeCounterService and
    /// WeakReferenceMessenger.Default, so every caller sees the same cache and badge counts.
    /// </summary>
    public class Repository : IRepository
    {
        /// <summary>
        /// Result of CheckToken that the refresh helpers branch on. They check ServiceReachable
        /// first, then TokenValid, then PasswordReset, in that order.
        /// </summary>
        private class TokenResult
        {
            public bool TokenValid { get; }
            /// <summary>
            /// False only when the login service is missing, IsReachable reports no connection, or
            /// CheckToken threw. An unreachable service still reports TokenValid true, so callers
            /// must test this flag before trusting TokenValid.
            /// </summary>
            public bool ServiceReachable { get; }
            public bool PasswordReset { get; }

            public TokenResult(bool tokenValid, bool serviceReachable, bool passwordReset)
            {
                TokenValid = tokenValid;
                ServiceReachable = serviceReachable;
                PasswordReset = passwordReset;
            }
        }

        /// <summary>
        /// All five services are set once in the constructor and never reassigned here. CheckToken
        /// and TokenValid still guard against loginService being null.
        /// </summary>
        private IBadge badge;
        private ICachingService cachingService;
        private ISettingsService settings;
        private IRequestService requestService;
        private ILoginService loginService;

        public Repository(
            IBadge badge,
            ICachingService cachingService,
            ISettingsService settings,
            IRequestService requestService,
            ILoginService loginService)
        {
            this.badge = badge;
            this.cachingService = cachingService;
            this.settings = settings;
            this.requestService = requestService;
            this.loginService = loginService;
        }

        #region News

        #region Getter

        /// <summary>
        /// Get all cached news items for the current user
        /// </summary>
        /// <returns></returns>
        public CacheData<List<NewsItem>> GetNewsList()
        {
            return cachingService.GetNewsList();
        }

        /// <summary>
        /// Update and get all news items for the current user
        /// </summary>
        /// <param name="forceUpdate"></param>
        /// <returns></returns>
        public async Task<List<NewsItem>> GetUpdatedNewsList(bool forceUpdate)
        {
            // The current cache entry decides whether a network refresh is needed. A null entry
            // means nothing has been cached yet and always forces a refresh.
            var cacheData = cachingService.GetNewsList();

            // A refresh happens when forced, when nothing is cached, or when the cache timestamp
            // is earlier than now plus NewsUpdateInterval minutes. For example, if the interval
            // were -15 and it is 10:00, the threshold is 9:45: a list saved at 9:40 is refreshed,
            // while one saved at 9:50 is returned as is.
            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.NewsUpdateInterval))
            {
                var result = await UpdateNewsListCache();
                // A failed refresh (token problem or exception) returns null even if an older
                // cached list exists, so callers cannot tell "no news" from "refresh failed"
                // except by this null.
                if (!result)
                {
                    return null;
                }
            }

            // The cache is read again because UpdateNewsListCache may have just replaced it. If
            // the service was unreachable, the refresh reports success without fetching, and this
            // returns the older cached list, or null when nothing was cached.
            cacheData = cachingService.GetNewsList();
            // The badge is recomputed from the re-read cache on every call, including calls where
            // no refresh was needed. Marking items read elsewhere is therefore reflected here.
            TriggerNewsListNewCount(false);

            return cacheData?.Value;
        }

        /// <summary>
        /// Keeps the app badge equal to the number of unread news items in the cache. With delete
        /// true it zeroes both counters instead of counting.
        /// </summary>
        public void TriggerNewsListNewCount(bool delete = false)
        {
            if (delete)
            {
                DeleteNewCount();
                return;
            }

            // Counts items flagged IsNew in the cached list and treats a missing cache or list as
            // zero. For example, five cached items with two still new set both badges to 2.
            var count = GetNewsList()?.Value?.Count(n => n.IsNew) ?? 0;
            BadgeCounterService.SetCount(count);
            // The count comes from Count and is never negative, so the cast to uint cannot wrap.
            badge.SetCount((uint)count);
        }

        /// <summary>
        /// Resets both the static badge counter service and the injected badge. Both are written
        /// because the rest of this class always sets them together.
        /// </summary>
        public void DeleteNewCount()
        {
            BadgeCounterService.SetCount(0);
            badge.SetCount(0);
        }

        #endregion

        #region Update News List

        /// <summary>
        /// Update news list with a message after cache update 
        /// </summary>
        /// <param name="forceUpdate"></param>
        public async void UpdateNewsList(bool forceUpdate)
        {
            var cacheData = cachingService.GetNewsList();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.NewsUpdateInterval))
            {
                var result = await UpdateNewsListCache();
                // The badge is updated only after a successful refresh. On failure the old badge
                // value stays, and when the cache was fresh this method does nothing at all.
                if (result)
                {
                    TriggerNewsListNewCount(false);
                }
            }
        }

        /// <summary>
        /// Fetches the user's news with the contact id and security token, keeps earlier read
        /// flags, and saves the list newest first. It returns false only for a password reset, an
        /// invalid token or an exception; an unreachable service or a null response still counts as
        /// success.
        /// </summary>
        private async Task<bool> UpdateNewsListCache()
        {
            List<NewsItem> newsList;
            try
            {
                // The token check decides which branch runs. It may itself renew the token over
                // the network before the news request is made.
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        // The request uses the contact id of the user stored in settings, together
                        // with the token that CheckToken just confirmed or renewed.
                        newsList = await requestService.GetNewsList(settings.User.ContactId, loginService.SecurityToken);
                        if (newsList != null)
                        {
                            // Merging read flags is best effort. Any exception here is swallowed
                            // so that the fresh list is still saved below, just with the server's
                            // IsNew values.
                            try
                            {
                                var oldData = cachingService.GetNewsList();
                                if (oldData != null)
                                {
                                    // Walks the old cached items the user has already read (IsNew
                                    // false) that still exist in the new list by Id. Items the
                                    // server dropped are ignored, and new server items keep their
                                    // own flag.
                                    foreach (var newsItem in oldData.Value.Where(newsItem => !newsItem.IsNew && newsList.FirstOrDefault(item => item.Id.Equals(newsItem.Id)) != null))
                                    {
                                        // Copies the read state onto the matching new item, so a
                                        // news item read before the refresh does not become unread
                                        // again. For example, if old item 7 was read and the
                                        // server sends item 7 as new, it is saved as read.
                                        newsList.First(item => item.Id.Equals(newsItem.Id)).IsNew = newsItem.IsNew;
                                    }
                                }
                            }
                            catch
                            {
                                /**/
                            }

                            // Sorted by Date descending so the newest item comes first. The final
                            // argument distinguishes this save from the later read-flag saves,
                            // which pass false.
                            cachingService.SaveNewsList(newsList.OrderByDescending(m => m.Date).ToList(), true);
                        }

                        // Success is reported even when the server returned null. In that case the
                        // previous cache is left untouched.
                        return true;
                    }
                    // PasswordReset is only set by the renewal path of CheckToken. Subscribers are
                    // told which method hit the condition through its name.
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateNewsListCache)));
                        return false;
                    }
                    // Reaching this point means the service was reachable but the renewed token is
                    // not valid. Subscribers get an InvalidTokenMessage naming this method.
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateNewsListCache)));
                        return false;
                    }
                }

                // Reached only when the service was unreachable. Returning true lets
                // GetUpdatedNewsList fall back to the cached list.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the IsNew flag of the cached item with the same Id as the given item, saves the
        /// list back and updates the badge. Matching is by Id, so the passed object does not need
        /// to be the cached instance.
        /// </summary>
        public void MarkNewsItemRead(NewsItem newsItem)
        {
            var cachedData = cachingService.GetNewsList();

            var item = cachedData.Value.FirstOrDefault(item => item.Id.Equals(newsItem.Id));
            if (item != null)
            {
                item.IsNew = false;
            }

            // The whole list is saved even when no item matched, so the cache timestamp and
            // content are rewritten either way.
            cachingService.SaveNewsList(cachedData.Value, false);
            TriggerNewsListNewCount(false);
        }

        /// <summary>
        /// Marks every cached item read in one pass and saves once. Nothing is saved and the badge
        /// is untouched when no list is cached.
        /// </summary>
        public void MarkAllNewsItemsRead()
        {
            var cachedData = cachingService.GetNewsList();

            if (cachedData?.Value != null)
            {
                foreach (var newsItem in cachedData.Value)
                {
                    newsItem.IsNew = false;
                }

                cachingService.SaveNewsList(cachedData.Value, false);
                TriggerNewsListNewCount(false);
            }
        }

        #endregion

        #endregion

        #region Apps

        #region Getter

        /// <summary>
        /// Get all cached app items for the current user
        /// </summary>
        /// <returns></returns>
        public CacheData<List<App>> GetAppList()
        {
            return cachingService.GetAppList();
        }

        /// <summary>
        /// Update and get all app items for the current user
        /// </summary>
        /// <param name="forceUpdate"></param>
        /// <returns></returns>
        public async Task<List<App>> GetUpdatedAppList(bool forceUpdate)
        {
            // Same staleness rule as the news list, using AppListUpdateInterval; a forced call or
            // an empty cache always refreshes.
            var cacheData = cachingService.GetAppList();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.AppListUpdateInterval))
            {
                var result = await UpdateAppListCache();
                if (!result)
                {
                    // Null signals a failed refresh. Only an exception from the request can cause
                    // that, because the app list refresh needs no token.
                    return null;
                }
            }

            // The cache is re-read rather than returning the fetched list, so callers always get
            // what the caching service actually stored.
            return cachingService.GetAppList()?.Value;
        }

        #endregion

        #region Update

        /// <summary>
        /// Update app list with a message after cache update 
        /// </summary>
        /// <param name="forceUpdate"></param>
        public async void UpdateAppList(bool forceUpdate)
        {
            // Always sends exactly one AppListChangedMessage. It carries the refresh outcome when
            // a refresh ran, and true when the cache was still fresh.
            var cacheData = cachingService.GetAppList();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.AppListUpdateInterval))
            {
                var result = await UpdateAppListCache();
                WeakReferenceMessenger.Default.Send(new AppListChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new AppListChangedMessage(true));
            }
        }

        /// <summary>
        /// Requests the app list without any token check. A null response leaves the cache as it
        /// was and still returns true; only an exception returns false.
        /// </summary>
        private async Task<bool> UpdateAppListCache()
        {
            try
            {
                var appList = await requestService.GetApps();
                if (appList != null)
                {
                    cachingService.SaveAppList(appList);
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region App Update


        #region Getter
        /// <summary>
        /// Get the cached app update information
        /// </summary>
        /// <returns></returns>
        public CacheData<AppVersion> GetAppUpdate()
        {
            return cachingService.GetAppUpdate();
        }

        /// <summary>
        /// Update and get the app update information
        /// </summary>
        /// <returns></returns>
        public async Task<AppVersion> GetUpdatedAppUpdate()
        {
            // No staleness check here: every call goes to the service, and null is returned only
            // when the request threw.
            var result = await UpdateAppUpdateCache();
            if (!result)
            {
                return null;
            }

            return cachingService.GetAppUpdate()?.Value;
        }
        #endregion

        #region Update

        /// <summary>
        /// Update app update information with a message after cache update 
        /// </summary>
        /// <param name="forceUpdate"></param>
        public async void UpdateAppUpdate(bool forceUpdate)
        {
            // Fresh cache data yields a success message without any network call, otherwise the
            // outcome of the refresh is broadcast.
            var cacheData = cachingService.GetAppUpdate();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.AppUpdateUpdateInterval))
            {
                var result = await UpdateAppUpdateCache();
                WeakReferenceMessenger.Default.Send(new AppUpdateChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new AppUpdateChangedMessage(true));
            }
        }

        /// <summary>
        /// Get update info and save it in a local db
        /// </summary>
        /// <returns></returns>
        private async Task<bool> UpdateAppUpdateCache()
        {
            try
            {
                // Passes the stored notification time when one has been set (anything later than
                // DateTime.MinValue); otherwise it passes the current time.
                var appVersion = await requestService.GetAppVersion(
                    settings.AppUpdateNotification > DateTime.MinValue
                        ? settings.AppUpdateNotification
                        : DateTime.Now);
                if (appVersion != null)
                {
                    // The last-check time is recorded only when a version was actually returned,
                    // so a null response does not count as a completed check.
                    settings.AppUpdateLastCheck = DateTime.Now;
                    cachingService.SaveAppUpdate(appVersion);
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the cached update info, after which GetAppUpdate sees no cached entry until the
        /// next refresh.
        /// </summary>
        public void DeleteAppUpdate()
        {
            cachingService.DeleteAppUpdate();
        }
        #endregion

        #endregion

        #region Terms and Conditions

        #region Getter

        public CacheData<List<Term>> GetTermsAndConditions()
        {
            return cachingService.GetTermsAndConditions();
        }

        /// <summary>
        /// Always fetches from the service. The pattern match returns the fetched list only when
        /// the result object exists and its Result flag is true, and null otherwise.
        /// </summary>
        public async Task<List<Term>> GetUpdatedTermsAndConditions()
        {
            var result = await UpdateTermsAndConditionsCache();
            return result is { Result: true } ? result.Value : null;
        }

        #endregion

        #region Update

        /// <summary>
        /// The message carries the full ServiceResult, so subscribers get the terms themselves
        /// rather than only a success flag. When the cache is fresh it wraps the cached list, built
        /// with a ServiceResult constructor that takes only the value.
        /// </summary>
        public async void UpdateTermsAndConditions(bool forceUpdate)
        {
            var cacheData = cachingService.GetTermsAndConditions();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.TermsAndConditionsUpdateInterval))
            {
                var result = await UpdateTermsAndConditionsCache();
                WeakReferenceMessenger.Default.Send(new TermsAndConditionsChangedMessage(result));
            }
            else
            {
                // Only the value is passed here, unlike the refresh path, which sets the success
                // flag explicitly.
                WeakReferenceMessenger.Default.Send(new TermsAndConditionsChangedMessage(new ServiceResult<List<Term>>(cacheData.Value)));
            }
        }

        /// <summary>
        /// Unlike the bool-returning refreshers, this returns the fetched terms inside a
        /// ServiceResult, with a false result for a null response or an exception.
        /// </summary>
        private async Task<ServiceResult<List<Term>>> UpdateTermsAndConditionsCache()
        {
            try
            {
                var termsAndConditions = await requestService.GetTermsAndConditions();
                if (termsAndConditions != null)
                {
                    // The cache save and the TermsAndConditions settings flag run on a separately
                    // started task. This method returns without waiting for them, so right after
                    // it returns the cache may still hold the old terms and the flag may still be
                    // unset.
                    new Task(() =>
                    {
                        cachingService.SaveTermsAndConditions(termsAndConditions);
                        settings.TermsAndConditions = true;
                    }).Start();
                    // The caller receives the terms directly from the response, which is why it
                    // does not depend on the background save having finished.
                    return new ServiceResult<List<Term>>(termsAndConditions, true);
                }

                return new ServiceResult<List<Term>>(null, false);
            }
            catch (Exception ex)
            {
                return new ServiceResult<List<Term>>(null, false);
            }
        }

        #endregion

        #endregion

        #region App Content Page

        #region Getter

        public CacheData<List<AppContentPage>> GetAppContentPages()
        {
            return cachingService.GetAppContentPages();
        }

        /// <summary>
        /// Always fetches. It returns the pages from the response on success and null on a null
        /// response or exception.
        /// </summary>
        public async Task<List<AppContentPage>> GetUpdatedAppContentPages()
        {
            var result = await UpdateAppContentPagesCache();
            return result is { Result: true } ? result.Value : null;
        }

        #endregion

        #region Update

        /// <summary>
        /// The message flag lets callers refresh silently. With message false the cache may still
        /// be updated, but no AppContentPagesChangedMessage is sent in either branch.
        /// </summary>
        public async void UpdateAppContentPages(bool forceUpdate, bool message)
        {
            var cacheData = cachingService.GetAppContentPages();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.ContentPagesUpdateInterval))
            {
                var result = await UpdateAppContentPagesCache();
                if (message)
                {
                    WeakReferenceMessenger.Default.Send(new AppContentPagesChangedMessage(result));
                }
            }
            else
            {
                if (message)
                {
                    WeakReferenceMessenger.Default.Send(new AppContentPagesChangedMessage(
                        new ServiceResult<List<AppContentPage>>(cacheData.Value)));
                }
            }
        }

        /// <summary>
        /// Mirrors the terms refresh: the save and the AppContentPages settings flag run on a
        /// started task that is not awaited, and the fetched pages are returned immediately.
        /// </summary>
        private async Task<ServiceResult<List<AppContentPage>>> UpdateAppContentPagesCache()
        {
            try
            {
                var appPages = await requestService.GetAppContentPages();
                if (appPages != null)
                {
                    new Task(() =>
                    {
                        cachingService.SaveAppContentPages(appPages);
                        settings.AppContentPages = true;
                    }).Start();
                    return new ServiceResult<List<AppContentPage>>(appPages, true);
                }

                return new ServiceResult<List<AppContentPage>>(null, false);
            }
            catch (Exception ex)
            {
                return new ServiceResult<List<AppContentPage>>(null, false);
            }
        }

        #endregion

        #endregion

        #region Ralvavex Rewards

        #region Getter

        public CacheData<List<RewardList>> GetRewards()
        {
            return cachingService.GetRewards();
        }

        /// <summary>
        /// Update and get all rewardList for the current user
        /// </summary>
        /// <param name="forceUpdate"></param>
        /// <returns></returns>
        public async Task<List<RewardList>> GetUpdatedRewards(bool forceUpdate)
        {
            // Rewards use the same staleness rule with RewardsUpdateInterval. A failed refresh
            // returns null instead of the cached list.
            var cacheData = cachingService.GetRewards();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.RewardsUpdateInterval))
            {
                var result = await UpdateRewardsCache();
                if (!result)
                {
                    return null;
                }
            }

            return cachingService.GetRewards()?.Value;
        }

        #endregion

        #region Update Rewards List

        /// <summary>
        /// Sends one RewardsChangedMessage per call: true when the cache was fresh, otherwise the
        /// result of the refresh.
        /// </summary>
        public async void UpdateRewards(bool forceUpdate)
        {
            var cacheData = cachingService.GetRewards();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.RewardsUpdateInterval))
            {
                var result = await UpdateRewardsCache();
                WeakReferenceMessenger.Default.Send(new RewardsChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new RewardsChangedMessage(true));
            }
        }

        /// <summary>
        /// Requests rewards after a token check; the token is not passed to the request here. Token
        /// problems send a message and return false, while an unreachable service returns true so
        /// the cached rewards are used.
        /// </summary>
        private async Task<bool> UpdateRewardsCache()
        {
            List<RewardList> rewards;
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        rewards = await requestService.GetRewards();

                        if (rewards != null)
                        {
                            cachingService.SaveRewards(rewards);
                        }

                        return true;
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateRewardsCache)));
                        return false;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateRewardsCache)));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region Ralvavex Campaigns

        #region Getter

        public CacheData<List<Campaign>> GetCampaigns()
        {
            return cachingService.GetCampaigns();
        }

        /// <summary>
        /// Campaigns are refreshed on the interval named ActionUpdateInterval; otherwise the
        /// pattern is the same as for rewards.
        /// </summary>
        public async Task<List<Campaign>> GetUpdatedCampaigns(bool forceUpdate)
        {
            var cacheData = cachingService.GetCampaigns();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.ActionUpdateInterval))
            {
                var result = await UpdateCampaignCache();
                if (!result)
                {
                    return null;
                }
            }

            return cachingService.GetCampaigns()?.Value;
        }

        #endregion

        #region Update Campaigns

        /// <summary>
        /// Fire-and-forget counterpart of GetUpdatedCampaigns that reports through
        /// CampaignsChangedMessage.
        /// </summary>
        public async void UpdateCampaigns(bool forceUpdate)
        {
            var cacheData = cachingService.GetCampaigns();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.ActionUpdateInterval))
            {
                var result = await UpdateCampaignCache();
                WeakReferenceMessenger.Default.Send(new CampaignsChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new CampaignsChangedMessage(true));
            }
        }

        /// <summary>
        /// Same token flow as the other refreshers. A reachable service with a valid token saves
        /// any non-null campaign list, and a null response keeps the old cache.
        /// </summary>
        private async Task<bool> UpdateCampaignCache()
        {
            List<Campaign> campaigns;
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        campaigns = await requestService.GetCampaigns();
                        if (campaigns != null)
                        {
                            cachingService.SaveCampaigns(campaigns);
                        }

                        return true;
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateCampaignCache)));
                        return false;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateCampaignCache)));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region Ralvavex Joined Campaigns

        #region Getter

        /// <summary>
        /// Not cached: each call asks the service with the user's account id and token. An
        /// unreachable service, an invalid token or any exception gives null, and unlike the cache
        /// refreshers no password or token message is sent.
        /// </summary>
        public async Task<List<JoinedCampaign>> GetJoinedCampaigns()
        {
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        return await requestService.GetJoinedCampaigns(settings.User.AccountId, loginService.SecurityToken);
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Update Joined Campaigns

        /// <summary>
        /// Sends the given joined campaigns for the user's account and returns the service's
        /// answer. It returns null on an unreachable service, an invalid token or an exception,
        /// without messages.
        /// </summary>
        public async Task<List<JoinedCampaign>> UpdateJoinedCampaigns(List<JoinedCampaign> campaigns)
        {
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        return await requestService.UpdateJoinedCampaigns(settings.User.AccountId, campaigns, loginService.SecurityToken);
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #endregion

        #region Ralvavex Bonus Points Table

        /// <summary>
        /// Fetched without a token check or cache; null means the request threw.
        /// </summary>
        public async Task<RalvavexBonusPointTable> GetBonusPointsTable()
        {
            try
            {
                return await requestService.GetBonusPointsTable();
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Ralvavex Download Campaign Image

        /// <summary>
        /// Returns the downloaded bytes directly, or null when the download threw.
        /// </summary>
        public async Task<byte[]> GetDownloadData(string url)
        {
            try
            {
                return await requestService.DownloadData(url);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fire-and-forget download whose result is delivered as a DownloadedDataChangedMessage
        /// tagged with the caller's key, so subscribers can match the data to their request. If the
        /// download throws, no message is sent at all.
        /// </summary>
        public async void DownloadData(string url, string key)
        {
            try
            {
                var data = await requestService.DownloadData(url);
                WeakReferenceMessenger.Default.Send(new DownloadedDataChangedMessage(data, key));
            }
            catch
            {

            }
        }

        #endregion

        #region Ralvavex Status

        #region Getter

        public CacheData<ELNORO.Ralvavex.Models.Ralvavex.Status> GetStatus()
        {
            return cachingService.GetStatus();
        }

        /// <summary>
        /// Update and get status for the current user
        /// </summary>
        /// <param name="forceUpdate"></param>
        /// <returns></returns>
        public async Task<ELNORO.Data.Models.Ralvavex.Status> GetUpdatedStatus(bool forceUpdate)
        {
            // Status uses StatusUpdateInterval and returns null when the refresh fails, even if a
            // cached status exists.
            var cacheData = cachingService.GetStatus();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.StatusUpdateInterval))
            {
                var result = await UpdateStatusCache();
                if (!result)
                {
                    return null;
                }
            }

            return cachingService.GetStatus()?.Value;
        }

        #endregion

        #region Update Status

        /// <summary>
        /// Update status with a message after cache update 
        /// </summary>
        /// <param name="forceUpdate"></param>
        public async void UpdateStatus(bool forceUpdate)
        {
            // Like the other Update methods, it sends a success message without a network call
            // when the cached status is still fresh.
            var cacheData = cachingService.GetStatus();

            if (forceUpdate || cacheData == null ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.StatusUpdateInterval))
            {
                var result = await UpdateStatusCache();
                WeakReferenceMessenger.Default.Send(new StatusChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new StatusChangedMessage(true));
            }
        }

        /// <summary>
        /// Update status regardless of the cache age
        /// </summary>
        public async Task<bool> ForceUpdateStatus()
        {
            // Skips the staleness check entirely, broadcasts the outcome to subscribers, and also
            // returns it so the caller can await it.
            var result = await UpdateStatusCache();
            WeakReferenceMessenger.Default.Send(new StatusChangedMessage(result));
            return result;
        }

        /// <summary>
        /// Loads the member's status using the member id and card number from the stored user.
        /// Token problems send a message and return false; an unreachable service returns true.
        /// </summary>
        private async Task<bool> UpdateStatusCache()
        {
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        var status = await requestService.GetStatus(settings.User.RalvavexMemberId, settings.User.CardNum);
                        if (status != null)
                        {
                            cachingService.SaveStatus(status);
                        }

                        return true;
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateStatusCache)));
                        return false;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateStatusCache)));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region Ralvavex Statement

        #region Getter

        public CacheData<Statement> GetStatement()
        {
            return cachingService.GetStatement();
        }

        /// <summary>
        /// Update and get statement for the current user
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public async Task<ELNORO.Ralvavex.Models.Ralvavex.Statement> GetUpdatedStatement(DateTime startDate, DateTime endDate)
        {
            // Always refreshes for the given period; there is no cache-age check here. The cached
            // statement is returned only when the refresh succeeded.
            var result = await UpdateStatementCache(startDate, endDate);

            return result ? cachingService.GetStatement()?.Value : null;
        }

        #endregion

        #region Update Statement

        /// <summary>
        /// Update statement with a message after cache update 
        /// </summary>
        public async void UpdateStatement(DateTime startDate, DateTime endDate, bool forceUpdate)
        {
            var cacheData = cachingService.GetStatement();

            // The cache is reused only when it covers exactly the requested start and end dates
            // and is not older than the StatementUpdateInterval threshold. Any other period always
            // triggers a new request.
            if (forceUpdate || cacheData == null || cacheData.Value.StartDate != startDate
                || cacheData.Value.EndDate != endDate ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.StatementUpdateInterval))
            {
                var result = await UpdateStatementCache(startDate, endDate);
                WeakReferenceMessenger.Default.Send(new StatementChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new StatementChangedMessage(true));
            }
        }

        /// <summary>
        /// Request the statement for the given period and save it in the cache
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private async Task<bool> UpdateStatementCache(DateTime startDate, DateTime endDate)
        {
            // Fetches the statement for the period with member id, contact id and card number,
            // then caches it. It follows the same token rules as the other refreshers.
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        var statement = await requestService.GetStatement(settings.User.RalvavexMemberId, settings.User.ContactId, settings.User.CardNum, startDate, endDate);
                        if (statement != null)
                        {
                            // Moves the returned end date one day earlier before caching. For
                            // example, a statement that comes back ending on the 1st is stored as
                            // ending on the last day of the previous month.
                            statement.EndDate = statement.EndDate.AddDays(-1);
                            cachingService.SaveStatement(statement);
                        }

                        return true;
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateStatementCache)));
                        return false;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateStatementCache)));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region Ralvavex Invoice Scan
        #region Getter

        /// <summary>
        /// Builds the PDF request from the stored card number and the current token and returns the
        /// service task unawaited. There is no token check and no exception handling, so any
        /// failure surfaces to the caller when awaited.
        /// </summary>
        public Task<InvoicePdfResult> InvoicePdf(string invoiceId)
        {
            var request = new InvoicePdfRequest()
            {
                CardNumber = settings.User.CardNum,
                InvoiceId = invoiceId,
                Token = loginService.SecurityToken,
            };

            return requestService.InvoicePdf(request);
        }

        public CacheData<InvoiceTransactionCacheData> GetInvoiceTransactions()
        {
            return cachingService.GetInvoiceTransactions();
        }

        /// <summary>
        /// Update and get transactions for the current user
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="forceUpdate"></param>
        /// <returns></returns>
        public async Task<InvoiceTransactionCacheData> GetUpdatedInvoiceTransactions(DateTime startDate, DateTime endDate, bool forceUpdate)
        {
            var cacheData = cachingService.GetInvoiceTransactions();

            // The cache entry stores the period it was fetched for, so a different start or end
            // date forces a new request. The age limit reuses StatementUpdateInterval.
            if (forceUpdate || cacheData == null || cacheData.Value.StartDate != startDate
                || cacheData.Value.EndDate != endDate ||
                cacheData.DateTime < DateTime.Now
                    .AddMinutes(SettingsService.StatementUpdateInterval))
            {
                var result = await UpdateInvoiceTransactionsCache(startDate, endDate);
                if (!result)
                {
                    return null;
                }
            }

            return cachingService.GetInvoiceTransactions()?.Value;
        }

        #endregion

        #region Update Invoice Transactions

        /// <summary>
        /// Update transactions with a message after cache update 
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="forceUpdate"></param>
        public async void UpdateInvoiceTransactions(DateTime startDate, DateTime endDate, bool forceUpdate)
        {
            // Same cache rules as GetUpdatedInvoiceTransactions; the outcome is broadcast as an
            // InvoiceTransactionChangedMessage instead of returned.
            var cacheData = cachingService.GetInvoiceTransactions();

            if (forceUpdate || cacheData == null || cacheData.Value.StartDate != startDate
                || cacheData.Value.EndDate != endDate ||
                cacheData.DateTime < DateTime.Now.AddMinutes(SettingsService.StatementUpdateInterval))
            {
                var result = await UpdateInvoiceTransactionsCache(startDate, endDate);
                WeakReferenceMessenger.Default.Send(new InvoiceTransactionChangedMessage(result));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new InvoiceTransactionChangedMessage(true));
            }
        }

        /// <summary>
        /// Requests invoice transactions for the date range with the card number and token, then
        /// caches them together with that range. The stored range is what the cache-reuse checks
        /// compare against.
        /// </summary>
        private async Task<bool> UpdateInvoiceTransactionsCache(DateTime startDate, DateTime endDate)
        {
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        // Start and end dates go into the search parameters unchanged; unlike
                        // statements, no date is shifted before caching.
                        var request = new ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.TransactionRequest()
                        {
                            CardNumber = settings.User.CardNum,
                            Token = loginService.SecurityToken,
                            Search = new ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.SearchParameters()
                            {
                                StartDate = startDate,
                                EndDate = endDate,
                            }
                        };

                        var transactions = await requestService.InvoiceTransactions(request);
                        if (transactions != null)
                        {
                            // The cache entry records the requested dates rather than any dates
                            // from the response, so a later call with the same dates matches it.
                            cachingService.SaveInvoiceTransactions(new InvoiceTransactionCacheData()
                            {
                                EndDate = endDate,
                                StartDate = startDate,
                                InvoiceTransactions = transactions
                            });
                        }

                        return true;
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateInvoiceTransactionsCache)));
                        return false;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateInvoiceTransactionsCache)));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region Invoice Scan - Cache

        #region Invoice Scan - Cache - Invoice Scan

        /// <summary>
        /// Get all InvoiceScanCacheData
        /// </summary>
        /// <returns></returns>
        public List<InvoiceScanCacheData> GetInvoiceScanCacheData()
        {
            return cachingService.GetInvoiceScanCacheData();
        }

        /// <summary>
        /// Get specific InvoiceScanCacheData
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public InvoiceScanCacheData GetInvoiceScanCacheData(Guid id)
        {
            return cachingService.GetInvoiceScanCacheData(id);
        }

        /// <summary>
        /// Add new InvoiceScan Cachedata and update subscribers
        /// </summary>
        /// <param name="data"></param>
        public void AddOrUpdateInvoiceScanCacheData(InvoiceScanGuiDataWithDocuments data)
        {
            // After saving, the complete list is re-read and broadcast, so subscribers always
            // receive the full set of invoice scans rather than just the changed entry.
            cachingService.SaveInvoiceScanCacheData(data);
            var result = GetInvoiceScanCacheData();
            WeakReferenceMessenger.Default.Send(new InvoiceScanCacheDataChangedMessage(result));
        }

        /// <summary>
        /// Delete invoiceScan cacheData and update subscribers
        /// </summary>
        /// <param name="id"></param>
        public void DeleteInvoiceScanCacheData(Guid id)
        {
            // Deletion is followed by broadcasting the remaining entries, which may be an empty
            // list after removing the last scan.
            cachingService.DeleteInvoiceScanCacheData(id);

            // send all data
            var result = GetInvoiceScanCacheData();
            WeakReferenceMessenger.Default.Send(new InvoiceScanCacheDataChangedMessage(result));
        }
        #endregion

        #region Invoice Scan - Cache - Document

        /// <summary>
        /// Get specific invoiceScanDocumentCacheData for a specific document
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DocumentCacheData GetInvoiceScanDocumentCacheData(Guid id)
        {
            return cachingService.GetInvoiceScanDocumentCacheData(id);
        }

        /// <summary>
        /// Get list of  specific invoiceScanDocumentCacheData for a specific invoiceScanCacheData without image bytes
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public List<DocumentCacheData> GetInvoiceScanDocumentCacheDataByProcessId(Guid processId)
        {
            return cachingService.GetInvoiceScanDocumentCacheDataByProcessId(processId);
        }
        #endregion

        #region Invoice Scan - Cache - Temp
        /// <summary>
        /// Get specific invoiceScanTempData
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DocumentTempCacheData GetInvoiceScanDocumentTempCacheData(Guid id)
        {
            return cachingService.GetInvoiceScanDocumentTempCacheData(id);
        }

        /// <summary>
        /// Save or update temp data for later usage 
        /// </summary>
        /// <param name="documentTempCache"></param>
        public bool SaveInvoiceScanDocumentTempCacheData(DocumentTempCacheData documentTempCache)
        {
            // Returns the caching service's success flag unchanged.
            return cachingService.SaveInvoiceScanDocumentTempCacheData(documentTempCache);
        }

        /// <summary>
        /// Delete the DocumentTempCacheData table content
        /// </summary>
        public bool DeleteInvoiceScanDocumentTempCacheData()
        {
            // Clears all temporary document data at once, not one entry; the flag comes straight
            // from the caching service.
            return cachingService.DeleteInvoiceScanDocumentTempCacheData();
        }

        #endregion
        #endregion

        /// <summary>
        /// Submits a invoice scan
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<SubmitInvoiceResult> SubmitInvoice(InvoiceScanGuiDataWithDocuments data)
        {
            // Maps the scan to submit data, attaches the customer identity from the stored user
            // and posts it. Every failure path, including an unreachable service, gives
            // SubmitInvoiceResult.Error; only a valid token reaches the service.
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        // mapping
                        var submitData = data.InvoiceScanGuiDataWithDocumentsToSubmitData(
                            this, this.settings.User.CardNum, this.loginService.SecurityToken);

                        // Any customer set by the mapping is replaced with values from the stored
                        // user. The contact id is parsed into a Guid here, so a contact id that is
                        // not in Guid format throws, and the catch below turns that into Error.
                        submitData.Customer = new ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Customer()
                        {
                            CardNumber = this.settings.User.CardNum,
                            LockAfterBooking = false,
                            RalvavexCardId = this.settings.User.RalvavexCardId,
                            RalvavexMemberId = this.settings.User.RalvavexMemberId,
                            ZkdbId = new Guid(this.settings.User.ContactId),
                        };

                        // send data
                        return await requestService.SubmitInvoice(submitData);
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(SubmitInvoice)));
                        return SubmitInvoiceResult.Error;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(SubmitInvoice)));
                        return SubmitInvoiceResult.Error;
                    }
                }

                // An unreachable service ends here, so unlike the cache refreshers an offline
                // submit is reported as an error.
                return SubmitInvoiceResult.Error;
            }
            catch
            {
                return SubmitInvoiceResult.Error;
            }
        }

        #endregion

        #region Account

        #region Getter

        public CacheData<User> GetUser()
        {
            return cachingService.GetUser();
        }

        /// <summary>
        /// Returns the freshly cached user only when the refresh succeeded; any failure, including
        /// an unreachable service, gives null.
        /// </summary>
        public async Task<ELNORO.Ralvavex.Models.Interfaces.IUser> GetUpdatedUser()
        {
            if (await UpdateUserCache())
            {
                return cachingService.GetUser().Value;
            }
            return null;
        }

        /// <summary>
        /// Asks for the cashback order restriction of the stored contact. It returns null on an
        /// unreachable service, an invalid token or an exception, without sending messages.
        /// </summary>
        public async Task<ArticleOrderRestrictionResponseData> GetCashbackOrderRestriction()
        {
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        var requestData = new CashbackOrderRestrictionRequestData()
                        {
                            ContactId = settings.User.ContactId,
                            Token = loginService.SecurityToken,
                        };

                        return await requestService.GetCashbackOrderRestriction(requestData);
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Refreshes the cached user and returns whether that worked, with the same rules as
        /// UpdateUserCache.
        /// </summary>
        public async Task<bool> UpdateUser()
        {
            return await UpdateUserCache();
        }

        /// <summary>
        /// Replaces only the status list on the cached user and saves it back. Nothing happens when
        /// no user is cached.
        /// </summary>
        public void UpdateUserStatus(List<UserStatus> statusList)
        {
            var user = cachingService.GetUser()?.Value;
            if (user != null)
            {
                user.Status = statusList;
                cachingService.SaveUser(user);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Fetches the user record by card number and token and caches it. Unlike the other
        /// refreshers, an unreachable service returns false here.
        /// </summary>
        private async Task<bool> UpdateUserCache()
        {
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        User user = await requestService.GetUser(settings.User.CardNum, loginService.SecurityToken);
                        // A null response keeps the previous cached user but still counts as
                        // success.
                        if (user != null)
                        {
                            cachingService.SaveUser(user);
                        }

                        return true;
                    }
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateUserCache)));
                        return false;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateUserCache)));
                        return false;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #endregion

        #region Support

        /// <summary>
        /// Create activity
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public async Task<ActivityCreateResult> ActivityCreate(Activity activity)
        {
            // The platform status is checked first, so no activity is sent while there is no
            // connection or the platform is flagged offline.
            var status = await requestService.GetPlatformStatus(false);
            if (status != null && status.Connectivity && !status.PlatformOffline)
            {
                var result = await requestService.ActivityCreate(activity);
                // Result mirrors the service's answer, and Text carries a fixed user-facing
                // success or failure sentence chosen by that answer.
                return new ActivityCreateResult()
                {
                    Result = result,
                    Text = result
                        ? "Ihr Anliegen ist eingegangen und wird schnellstmöglich bearbeitet."
                        : "Fehler beim Absenden der Anfrage. Bitte versuchen Sie es später noch einmal.",
                };
            }
            else
            {
                // When status is null, Text is null too; otherwise the platform's own DisplayText
                // explains why nothing was sent.
                return new ActivityCreateResult()
                {
                    Result = false,
                    Text = status?.DisplayText,
                };
            }
        }

        /// <summary>
        /// Create promotion code
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public async Task<ActivityCreateResult> PromotionCode(Activity activity, JoinedCampaign campaign)
        {
            // Sends the promotion-code activity only when the platform is connected and online,
            // and carries the campaign back so the caller can match the result to it.
            var status = await requestService.GetPlatformStatus(false);
            if (status != null && status.Connectivity && !status.PlatformOffline)
            {
                var result = await requestService.ActivityCreate(activity);
                return new ActivityCreateResult()
                {
                    JoinedCampaign = campaign,
                    Result = result,
                    Text = result
                        ? "Ihr Aktionscode ist eingegangen und wird schnellstmöglich bearbeitet."
                        : "Fehler beim Absenden ihres Aktionscode. Bitte versuchen Sie es später noch einmal.",
                };
            }
            else
            {
                // The text chooses between three cases. A missing status or no connectivity gives
                // the connection message, and the null-conditional compare keeps the later
                // status.PlatformText access safe in that case. Otherwise a non-blank PlatformText
                // is shown, and failing that the fixed maintenance text.
                return new ActivityCreateResult()
                {
                    Result = false,
                    Text = status?.Connectivity != true ?  "Keine Verbindung möglich! Bitte überprüfen Sie ihre Internetverbindung und versuchen Sie es dann erneut." :
                        !string.IsNullOrWhiteSpace(status.PlatformText) ? status.PlatformText : "Das Kunden-System befindet sich aktuell im Wartungsmodus. Bitte versuchen Sie es später noch einmal.",
                };
            }
        }

        /// <summary>
        /// Create activity for RalvavexCashback
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public async Task<ActivityCreateResult> Cashback(Cashback cashback, JoinedCampaign campaign)
        {
            // Same gate and message rules as PromotionCode, but it sends the cashback data through
            // requestService.Cashback instead of creating an activity.
            var status = await requestService.GetPlatformStatus(false);
            if (status != null && status.Connectivity && !status.PlatformOffline)
            {
                var result = await requestService.Cashback(cashback);
                return new ActivityCreateResult()
                {
                    JoinedCampaign = campaign,
                    Result = result,
                    Text = result
                        ? "Ihre Daten sind eingegangen und werden schnellstmöglich bearbeitet."
                        : "Fehler beim Einreichen ihrer Daten. Bitte versuchen Sie es später noch einmal.",
                };
            }
            else
            {
                return new ActivityCreateResult()
                {
                    Result = false,
                    Text = status?.Connectivity != true ?  "Keine Verbindung möglich! Bitte überprüfen Sie ihre Internetverbindung und versuchen Sie es dann erneut." :
                        !string.IsNullOrWhiteSpace(status.PlatformText) ? status.PlatformText : "Das Kunden-System befindet sich aktuell im Wartungsmodus. Bitte versuchen Sie es später noch einmal.",
                };
            }
        }

        /// <summary>
        /// Order for cashback
        /// </summary>
        /// <param name="iban"></param>
        /// <param name="bonusPoints"></param>
        /// <param name="payout"></param>
        /// <returns>Status if order is placed</returns>
        public async Task<CashbackState> CashbackOrder(string iban, int bonusPoints, long payout)
        {
            // Places a payout order for the given bonus points and IBAN on behalf of the stored
            // user. It returns Success only when the service answers without validation errors.
            try
            {
                var tokenResult = await CheckToken();

                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        // The token is set on both the request wrapper and the order. Account
                        // owner is first and last name joined by one space, and the birth date is
                        // sent as DateTime.MinValue.
                        var request = new PlaceCashbackOrderRequestData
                            {
                                Token = loginService.SecurityToken,
                                Order = new CashbackOrder()
                                {
                                    Token = loginService.SecurityToken,
                                    AccountOwner = this.settings.User.FirstName + " " + this.settings.User.LastName,
                                    BonusPoints = bonusPoints,
                                    CardNum = this.settings.User.CardNum,
                                    ContactId = this.settings.User.ContactId,
                                    Email = this.settings.User.Email,
                                    RalvavexMemberId = this.settings.User.RalvavexMemberId,
                                    IBAN = iban,
                                    Payout = payout,
                                    Customer = new Customer()
                                    {
                                        Email = this.settings.User.Email,
                                        Birthdate = DateTime.MinValue,
                                        Number = this.settings.User.CardNum,
                                        Address = new Address()
                                        {
                                            FirstName = settings.User.FirstName,
                                            LastName = settings.User.LastName,
                                            City = settings.User.AccountCity,
                                            Company = settings.User.AccountName,
                                            Salutation = settings.User.Salutation,
                                            Street = settings.User.AccountStreet,
                                            Zip = settings.User.AccountPlz,
                                        }
                                    }
                                }
                            };

                        var result = await requestService.CashbackOrder(request);

                        // A response counts as successful when it exists and its validation errors
                        // are missing or empty. For example, a response whose ValidationResult is
                        // null is still a success.
                        if (result != null && (result.ValidationResult?.Errors == null ||
                            !result.ValidationResult.Errors.Any()))
                        {
                            // Starts a forced status refresh without awaiting it, so the point
                            // balance is reloaded and a StatusChangedMessage follows shortly after
                            // this method returns.
                            this.UpdateStatus(true);
                            return CashbackState.Success;
                        }
                    }

                    // Also reached after a valid token when the order failed or had validation
                    // errors. PasswordReset and the invalid-token check are then both false, so
                    // that case ends in the final Error.
                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(CashbackOrder)));
                        return CashbackState.Error;
                    }
                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(CashbackOrder)));
                        return CashbackState.Error;
                    }
                }

                return CashbackState.Error;
            }
            catch
            {
                return CashbackState.Error;
            }
        }

        #endregion

        #region Push

        /// <summary>
        /// Registers the device for push under the stored contact, with the same return rules as
        /// UpdateChannelData.
        /// </summary>
        public async Task<bool> RegisterPush(string deviceId)
        {
            return await UpdateChannelData(deviceId, true);
        }

        /// <summary>
        /// Unregisters the device for push; the stored last registration time is cleared even if
        /// the request cannot be made.
        /// </summary>
        public async Task<bool> UnRegisterPush(string deviceId)
        {
            return await UpdateChannelData(deviceId, false);
        }

        /// <summary>
        /// Registers or unregisters a device with the service. A blank device id returns false
        /// before any other work, and an unreachable service returns true without contacting it.
        /// </summary>
        private async Task<bool> UpdateChannelData(string deviceId, bool register)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(deviceId))
                {
                    return false;
                }

                if (!register)
                {
                    // Reset before the token check, so a failed or offline unregister still leaves
                    // no local registration time.
                    settings.LastPushReg = DateTime.MinValue;
                }

                var tokenResult = await CheckToken();
                if (tokenResult.ServiceReachable)
                {
                    if (tokenResult.TokenValid)
                    {
                        // The service's answer becomes the return value, so a reachable service
                        // with a valid token reports the real outcome.
                        return await requestService.UpdateChannelData(settings.User.ContactId, deviceId, register,
                            loginService.SecurityToken);
                    }

                    if (tokenResult.PasswordReset)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new PasswordResetMessage(nameof(UpdateChannelData)));
                        return false;
                    }

                    if (!tokenResult.TokenValid)
                    {
                        WeakReferenceMessenger.Default.Send(
                            new InvalidTokenMessage(nameof(UpdateChannelData)));
                        return false;
                    }
                }

                // Only an unreachable service ends here; the push change was not sent, yet true is
                // returned.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region Platform Status

        public async Task<WelvaZoOffline> GetPlatformStatus(bool checkInvoiceScan)
        {
            // Passed straight through with no token check or exception handling; the flag decides
            // whether the service includes the invoice-scan check.
            return await requestService.GetPlatformStatus(checkInvoiceScan);
        }

        #endregion

        #region Image

        /// <summary>
        /// Returns the cache wrapper from the caching service, which is given both the image id and
        /// its URL.
        /// </summary>
        public async Task<CacheData<byte[]>> GetImage(string imageId, string url)
        {
            return await cachingService.GetImageData(imageId, url);
        }

        /// <summary>
        /// Same lookup but unwrapped to the bytes, giving null when the caching service returns no
        /// entry.
        /// </summary>
        public async Task<byte[]> GetImageAsync(string imageId, string url)
        {
            return (await cachingService.GetImageData(imageId, url))?.Value;
        }

        /// <summary>
        /// Synchronous lookup by id alone; no URL is given, so only data the caching service
        /// already holds can be returned.
        /// </summary>
        public byte[] GetImage(string imageId)
        {
            return cachingService.GetImageData(imageId);
        }

        #endregion

        #region Tools

        /// <summary>
        /// A quick local check with no network call. The token counts as valid when it is non-blank
        /// and stays valid for more than one more minute (UTC), and any exception counts as
        /// invalid.
        /// </summary>
        public bool TokenValid()
        {
            try
            {
                // The one-minute margin is looser than the ten minutes CheckToken uses. For
                // example, a token valid until 12:08 UTC reads as valid here at 12:00, while
                // CheckToken would renew it.
                return !string.IsNullOrWhiteSpace(loginService?.SecurityToken) &&
                       loginService.SecurityTokenValidTo > DateTime.UtcNow.AddMinutes(1);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Check is there is a valid security token
        /// </summary>
        /// <param name="forceUpdate">Ignore the lifetime of the previous token and request a new one from the server</param>
        private async Task<TokenResult> CheckToken(bool forceUpdate = false)
        {
            // Produces the TokenResult every authenticated call branches on. The steps run in a
            // fixed order: a missing login service, then a token with time left, then
            // reachability, then renewal with the stored card number and password.
            try
            {
                // Service not reachable
                if (loginService == null)
                {
                    // With no login service nothing can be checked, so the call reports an invalid
                    // token and an unreachable service.
                    return new TokenResult(false, false, false);
                }

                // Check the expiry date of the token, if expired, update it
                if (!forceUpdate)
                {
                    // With forceUpdate false a non-blank token is reused without contacting the
                    // service when it has more than ten minutes left.
                    if (!string.IsNullOrWhiteSpace(loginService?.SecurityToken))
                    {
                        if (loginService.SecurityTokenValidTo > DateTime.UtcNow.AddMinutes(10))
                        {
                            // Token is still valid
                            return new TokenResult(true, true, false);
                        }
                    }
                }

                // Reachability is tested only after the cached-token shortcut, so offline callers
                // with a fresh token still get TokenValid true and ServiceReachable true.
                if (!requestService.IsReachable())
                {
                    // Service not reachable
                    return new TokenResult(true, false, false);
                }

                // Request a valid session-token from the server and update
                if (loginService == null)
                {
                    // Service not reachable
                    return new TokenResult(false, false, false);
                }

                // Renews the token and user using the card number from settings and the password
                // held by the login service. The outcome's PasswordReset flag is passed through so
                // callers can send a PasswordResetMessage.
                var result = await loginService.UpdateTokenAndUser(settings.User.CardNum, loginService.UserPassword);
                return new TokenResult(result.TokenValid, true, result.PasswordReset);
            }
            catch
            {
                // Any exception, including one from the renewal, is reported as an invalid token
                // with an unreachable service, so callers treat it like being offline.
                return new TokenResult(false, false, false);
            }
        }

        #endregion
    }
}
