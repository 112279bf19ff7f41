// Replacement for the WelvaZo platform server, which can't be had here: the minimal API with exactly
// the calls the app's RequestService makes. Every answer is computed from the MemberStore (seeded from
// data.json) and from what earlier calls changed in it. Build/StartAsync let tests run it in-process.
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.Json;
using ELNORO.Data.Models.Apps;
using ELNORO.Data.Models.Legal;
using ELNORO.Data.Models.News;
using ELNORO.Data.Models.Ralvavex;
using ELNORO.Data.Models.Ralvavex.InvoiceScan;
using ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan;
using ELNORO.Data.Models.Ralvavex.RequestData;
using ELNORO.Data.Models.Ralvavex.ResponseData;
using ELNORO.Data.Models.Support;
using ELNORO.Data.Models.WelvaZo.Authentication;
using static ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan.Enums;
using InvoiceStatusCode = ELNORO.Data.Models.Ralvavex.InvoiceScan.StatusCode;
using Transaction = ELNORO.Data.Models.Ralvavex.Transaction;
using User = ELNORO.Data.Models.WelvaZo.Authentication.User;

namespace WelvaZoService;

public static class WelvaZoServer
{
    /// <summary>
    /// Builds the service. Arguments as for the command line, e.g. "--urls http://127.0.0.1:0";
    /// optional settings: --DataFile=path, --WelvaZo:ServiceUser=.., --WelvaZo:ServicePassword=..,
    /// --Offline:PlatformOffline=true (also RalvavexOffline, InvoiceScanOffline and the *Text keys;
    /// as environment variables Offline__PlatformOffline=true etc.).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 256L * 1024 * 1024);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

        var config = builder.Configuration;
        var store = MemberStore.Load(config["DataFile"]);
        var offline = config.GetSection("Offline");
        bool Flag(string key, bool current) => bool.TryParse(offline[key], out var v) ? v : current;
        store.Offline.PlatformOffline = Flag("PlatformOffline", store.Offline.PlatformOffline);
        store.Offline.RalvavexOffline = Flag("RalvavexOffline", store.Offline.RalvavexOffline);
        store.Offline.InvoiceScanOffline = Flag("InvoiceScanOffline", store.Offline.InvoiceScanOffline);
        store.Offline.PlatformText = offline["PlatformText"] ?? store.Offline.PlatformText;
        store.Offline.RalvavexText = offline["RalvavexText"] ?? store.Offline.RalvavexText;
        store.Offline.InvoiceScanText = offline["InvoiceScanText"] ?? store.Offline.InvoiceScanText;
        builder.Services.AddSingleton(store);

        var app = builder.Build();
        var expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(
            (config["WelvaZo:ServiceUser"] ?? "SERVICE_USER") + ":" + (config["WelvaZo:ServicePassword"] ?? "SERVICE_PASSWORD")));
        app.Use(async (ctx, next) =>
        {
            // Files are fetched by the app without credentials (RequestService.DownloadData).
            if (!ctx.Request.Path.StartsWithSegments("/files") && ctx.Request.Headers.Authorization.ToString() != expected)
            {
                ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"WelvaZo\"";
                return;
            }
            await next();
        });
        Map(app, store);
        return app;
    }

    /// <summary>Builds and starts the service; Address is the bound base URL ending in "/".</summary>
    public static async Task<(WebApplication App, string Address)> StartAsync(string url = "http://127.0.0.1:0", params string[] args)
    {
        var app = Build([.. args, "--urls", url]);
        await app.StartAsync();
        return (app, app.Urls.First().TrimEnd('/') + "/");
    }

    /// <summary>The live store of a built service (for tests: push registrations, bookings, receipts ...).</summary>
    public static MemberStore Store(this WebApplication app) => app.Services.GetRequiredService<MemberStore>();

    private static string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}{c.Request.PathBase}/";
    private static string? FileUrl(HttpContext c, string? name) =>
        string.IsNullOrWhiteSpace(name) ? null : Base(c) + "files/" + string.Join('/', name.Split('/').Select(Uri.EscapeDataString));

    private static void Map(WebApplication app, MemberStore store)
    {
        IResult Locked(Func<IResult> f) { lock (store.Sync) return f(); }
        var refused = Results.StatusCode(StatusCodes.Status401Unauthorized);

        app.MapGet("/Auth/WelvaZoOffline", () => Locked(() => Results.Ok(new WelvaZoOffline
        {
            PlatformOffline = store.Offline.PlatformOffline, PlatformText = store.Offline.PlatformText,
            RalvavexOffline = store.Offline.RalvavexOffline, RalvavexText = store.Offline.RalvavexText,
            InvoiceScanOffline = store.Offline.InvoiceScanOffline, InvoiceScanText = store.Offline.InvoiceScanText,
        })));

        // ---- user ------------------------------------------------------------------------

        app.MapPost("/User/UserAndToken", (Login login) => Locked(() =>
        {
            var m = store.ByCard(login?.CardNum);
            if (m == null || string.IsNullOrEmpty(login!.Password)) return refused;
            if (m.PasswordReset && m.NewPassword != null && login.Password == m.NewPassword)
                (m.Password, m.PasswordReset, m.NewPassword) = (m.NewPassword, false, null); // the reset was done on the portal
            else if (m.Password != login.Password) return refused;
            (m.LastLogin, m.LastLoginAt) = (login.LoginStats, DateTime.Now);
            var view = UserOf<UserAndTokenView>(store, m);
            if (m.PasswordReset) view.PasswordReset = true;
            else view.Token = store.IssueToken(m);
            return Results.Ok(view);
        }));

        app.MapPost("/User/UserData/{cardNum}", (string cardNum, LoginToken login) => Locked(() =>
        {
            var m = store.ByCard(cardNum);
            if (login?.CardNum != null && store.ByCard(login.CardNum) != m) return refused;
            return store.TokenValid(login?.Token, m) ? Results.Ok(UserOf<UserView>(store, m!)) : refused;
        }));

        // ---- news, apps, legal, pages ------------------------------------------------------

        app.MapPost("/News/WelvaZoRalvavexNewsList/{contactId}", (string contactId, [Microsoft.AspNetCore.Mvc.FromBody] string token, HttpContext ctx) => Locked(() =>
        {
            var m = store.ByContact(contactId);
            if (!store.TokenValid(token, m)) return refused;
            return Results.Ok(store.News
                .Where(n => n.Date <= DateTime.Now && (n.CardNums is not { Count: > 0 } || n.CardNums.Contains(m!.User.CardNum)))
                .OrderByDescending(n => n.Date)
                .Select(n => new NewsItem
                {
                    Id = n.Id, Date = n.Date, PublishDate = n.Date, Overhead = n.Overhead, TeaserOverhead = n.Overhead,
                    Headline = n.Headline, TeaserHeadline = n.TeaserHeadline ?? n.Headline, Teaser = n.Teaser, Text = n.Text,
                    ImageUrl = FileUrl(ctx, n.Image) ?? "",
                    IsNew = !m!.ReadNews.Contains(n.Id) && n.Date > DateTime.Now.AddDays(-store.NewsNewDays),
                }).ToList());
        }));

        app.MapGet("/App/WelvaZoRalvavexApps", (HttpContext ctx) => Locked(() => Results.Ok(store.Apps.Select(a => new AppView
        {
            Name = a.Name, Version = a.Version, AppStoreId = a.AppStoreId, PlayStoreId = a.PlayStoreId, ImageUrl = FileUrl(ctx, a.Image),
        }).ToList())));

        app.MapGet("/App/WelvaZoRalvavexVersion", (string? os, string? updateNotification) => Locked(() =>
        {
            var v = store.AppVersions.FirstOrDefault(x => string.Equals(x.Os, os, StringComparison.OrdinalIgnoreCase))
                    ?? store.AppVersions.FirstOrDefault(x => x.Os.Equals("Android", StringComparison.OrdinalIgnoreCase));
            if (v == null) return Results.NotFound();
            var notified = DateTime.TryParse(updateNotification, CultureInfo.InvariantCulture, DateTimeStyles.None, out var n) ? n : DateTime.Now;
            var graceStart = notified > v.Released ? notified : v.Released;
            var absoluteEnd = v.Released.AddDays(v.LockAfterDays);
            var graceEnd = graceStart.AddDays(v.GracePeriodDays) < absoluteEnd ? graceStart.AddDays(v.GracePeriodDays) : absoluteEnd;
            return Results.Ok(new AppVersion
            {
                Version = v.Version, Update = v.Released, GracePeriode = v.GracePeriodDays,
                GraceStartDate = graceStart, GraceEndDate = graceEnd, GraceAbsoluteEndDate = absoluteEnd,
                IsGrace = DateTime.Now <= graceEnd, IsLocked = DateTime.Now > absoluteEnd,
            });
        }));

        app.MapGet("/Legal/RalvavexTermsAndConditions", () => Locked(() => Results.Ok(store.Terms.Select(t => new Term
        {
            Type = t.Type, Name = t.Name, LinkText = t.LinkText, Text = t.Text, ImprintReference = t.ImprintReference,
            ChannelType = t.ChannelType, ReleaseDate = t.ReleaseDate,
        }).ToList())));

        app.MapGet("/App/AppPages/{appName}", (string appName) => Locked(() => Results.Ok(store.AppPages
            .Where(p => p.Live && p.App.Equals(appName, StringComparison.OrdinalIgnoreCase))
            .Select(p => new AppContentPage
            {
                Id = p.Id, Name = p.Name, Type = p.Type, Content = p.Content, StyleSheet = p.StyleSheet, Date = p.Date,
                MinVersion = p.MinVersion, MaxVersion = p.MaxVersion, Live = p.Live, ShowAlways = p.ShowAlways,
            }).ToList())));

        // ---- points account ----------------------------------------------------------------

        app.MapPost("/Ralvavex/GetRalvavexData", (StatementRequest req) => Locked(() =>
        {
            var m = store.ByMemberId(req?.MemberId);
            if (m == null || !CardMatches(m, req!.CardId) || (req.ContactId != null && store.ByContact(req.ContactId) != m)) return Results.NotFound();
            if (req.EndDate < req.StartDate) return Results.BadRequest();
            // As the platform does, EndDate's own day is left out (the app asks for the day after "Bis").
            var lines = m.Bookings.Where(b => b.Date >= req.StartDate && b.Date < req.EndDate.Date).OrderByDescending(b => b.Date).ToList();
            int Sum(params TransactionType[] types) => lines.Where(b => types.Contains(b.TransactionType)).Sum(MemberStore.Signed);
            return Results.Ok(new Statement
            {
                StartDate = req.StartDate, EndDate = req.EndDate,
                Transactions = lines.Select(ToTransaction).ToList(),
                SumPositiv = Sum(TransactionType.Positiv),
                SumNegative = Sum(TransactionType.Negativ),
                SumProvisional = Sum(TransactionType.ProvisionalPositiv, TransactionType.ProvisionalNegativ),
            });
        }));

        app.MapGet("/Ralvavex/GetStatus", (string? customerId, string? cardNumber) => Locked(() =>
        {
            var m = store.ByMemberId(customerId);
            return m == null || !CardMatches(m, cardNumber) ? Results.NotFound() : Results.Ok(StatusOf(store, m));
        }));

        app.MapGet("/Ralvavex/GetRewards", (HttpContext ctx) => Locked(() => Results.Ok(store.RewardGroups.Select(g => new RewardList
        {
            Name = g.Name,
            Rewards = g.Rewards.Select(r => new Reward
            {
                Id = r.Id, Name = r.Name, Number = r.Number, ArticleNumber = r.ArticleNumber, ArticleName = r.ArticleName ?? r.Name,
                SubTitle = r.SubTitle, Description = r.Description, SapNumber = r.SapNumber, CategoryId = r.CategoryId,
                Points = r.Points, OriginalPoints = r.OriginalPoints == 0 ? r.Points : r.OriginalPoints,
                CoPaymentPoints = r.CoPaymentPoints, CoPayment = r.CoPayment,
                ImageBig = FileUrl(ctx, r.Image), ImageSmall = FileUrl(ctx, r.Image),
            }).ToList(),
        }).ToList())));

        app.MapGet("/Ralvavex/GetBonusPointsTable", (HttpContext ctx) => Locked(() => Results.Ok(new RalvavexBonusPointTable
        {
            PdfUrl = FileUrl(ctx, store.BonusTable.Pdf), ImageUrl = FileUrl(ctx, store.BonusTable.Image),
            ThumbnailUrl = FileUrl(ctx, store.BonusTable.Thumbnail ?? store.BonusTable.Image), ReleaseDate = store.BonusTable.ReleaseDate,
        })));

        // ---- campaigns ---------------------------------------------------------------------

        app.MapGet("/Ralvavex/GetActions", (bool? cashback, HttpContext ctx) => Locked(() => Results.Ok(store.Campaigns
            .Where(c => c.End >= DateTime.Now && (cashback == true || !c.CashBack))
            .OrderBy(c => c.Start)
            .Select(c => new RalvavexAction
            {
                Id = c.Id, Name = c.Name, Description = c.Description ?? "", TeaserText = c.TeaserText, Code = c.Code,
                CashBack = c.CashBack, CashBackId = c.CashBackId, TermsUrl = FileUrl(ctx, c.Terms), TermsLinkText = c.TermsLinkText,
                Start = c.Start, End = c.End,
            }).ToList())));

        app.MapPost("/User/JoinedCampaigns/{accountId}", (string accountId, [Microsoft.AspNetCore.Mvc.FromBody] string token) => Locked(() =>
        {
            var m = store.ByAccount(accountId);
            return store.TokenValid(token, m) ? Results.Ok(Joined(store, m!)) : refused;
        }));

        app.MapPost("/User/UpdateJoinedCampaigns", (JoinedCampaignRequestData req) => Locked(() =>
        {
            var m = store.ByAccount(req?.AccountId);
            if (!store.TokenValid(req?.TokenString, m)) return refused;
            foreach (var j in req!.JoinedCampaigns ?? [])
            {
                var c = store.Campaigns.FirstOrDefault(x => x.Id == j.Id);
                if (c == null || DateTime.Now < c.Start.Date || DateTime.Now > c.End || m!.JoinedCampaigns.Any(x => x.Id == j.Id)) continue;
                m.JoinedCampaigns.Add(new JoinedRecord { Id = j.Id, Joined = j.Joined == default ? DateTime.Now : j.Joined });
            }
            return Results.Ok(Joined(store, m!));
        }));

        // ---- cashback ----------------------------------------------------------------------

        app.MapPost("/Ralvavex/CashbackOrderRestriction", (CashbackOrderRestrictionRequestData req) => Locked(() =>
        {
            var m = store.ByContact(req?.ContactId);
            if (!store.TokenValid(req?.Token, m)) return refused;
            var waiting = store.CashbackWaitingDays(m!);
            var banned = m!.User.RalvavexOrderBan || m.User.RalvavexLock;
            return Results.Ok(new ArticleOrderRestrictionResponseData
            {
                BonusId = "CASHBACK", Valid = waiting == 0 && !banned, AllowedQuantity = waiting == 0 && !banned ? 1 : 0, WaitingDays = waiting,
                ReasonCode = banned ? 2 : waiting > 0 ? 1 : 0,
                ReasonText = banned ? "Bestellsperre" : waiting > 0 ? $"Nächste Auszahlung in {waiting} Tagen möglich" : null,
            });
        }));

        app.MapPost("/Ralvavex/CashbackOrder", (PlaceCashbackOrderRequestData req) => Locked(() =>
        {
            var order = req?.Order;
            if (order == null) return Results.BadRequest();
            var m = store.ByCard(order.CardNum) ?? store.ByContact(order.ContactId);
            if (!store.TokenValid(req!.Token ?? order.Token, m)) return refused;
            var errors = new List<Error>();
            void Check(bool ok, string code, string message) { if (!ok) errors.Add(new Error { Code = code, Message = message }); }
            var available = store.Available(m!);
            var expectedPayout = order.BonusPoints * 9L / 10; // 0.9 cent per point
            Check(!store.Offline.PlatformOffline && !store.Offline.RalvavexOffline, "Maintenance", "Ralvavex befindet sich im Wartungsmodus.");
            Check(m!.User.RalvavexBurn && !m.User.RalvavexLock && !m.User.RalvavexOrderBan, "NotAllowed", "Das Konto ist nicht zum Einlösen berechtigt.");
            Check(store.CashbackWaitingDays(m) == 0, "Restricted", $"Auszahlung erst in {store.CashbackWaitingDays(m)} Tagen möglich.");
            Check(order.BonusPoints >= store.CashbackMinPoints && order.BonusPoints <= store.CashbackMaxPoints && order.BonusPoints % 10 == 0,
                "InvalidPoints", $"Es können {store.CashbackMinPoints} bis {store.CashbackMaxPoints} Punkte in Zehnerschritten ausgezahlt werden.");
            Check(order.BonusPoints <= available, "NotEnoughPoints", $"Es sind nur {available} Punkte verfügbar.");
            Check(Math.Abs(order.Payout - expectedPayout) <= 1, "InvalidPayout", $"Der Auszahlungsbetrag muss {expectedPayout} Cent betragen.");
            Check(IbanValid(order.IBAN), "InvalidIban", "Die IBAN ist ungültig.");
            Check(!string.IsNullOrWhiteSpace(order.AccountOwner), "MissingAccountOwner", "Der Kontoinhaber fehlt.");
            Check(order.Customer?.Address != null, "MissingCustomer", "Die Kundendaten fehlen.");
            if (errors.Count > 0) return Results.Ok(new PlaceOrderResponseData { ValidationResult = new OrderValidationResult { Errors = errors, ItemErrors = [] } });

            var record = new CashbackOrderRecord
            {
                OrderNumber = $"CB{DateTime.Now:yyMMdd}{store.Members.Sum(x => x.CashbackOrders.Count) + 1:D4}", Date = DateTime.Now,
                BonusPoints = order.BonusPoints, Payout = order.Payout, Iban = order.IBAN!.Replace(" ", "").ToUpperInvariant(), AccountOwner = order.AccountOwner,
            };
            m.CashbackOrders.Add(record);
            m.Bookings.Add(new Booking
            {
                Date = record.Date, Type = "Einlösung", Points = order.BonusPoints, TransactionType = TransactionType.Negativ, Status = "Gebucht",
                ProductName = "Punkteauszahlung", OrderText = (record.Payout / 100m).ToString("C", CultureInfo.GetCultureInfo("de-DE")), OrderNumber = record.OrderNumber,
            });
            return Results.Ok(new PlaceOrderResponseData
            {
                OrderId = record.OrderId, OrderNumber = record.OrderNumber,
                ValidationResult = new OrderValidationResult { Errors = [], ItemErrors = [] },
            });
        }));

        // ---- activities --------------------------------------------------------------------

        app.MapPost("/Activity/ActivityCreate", (Activity activity) => Locked(() =>
        {
            if (store.Offline.PlatformOffline || activity == null || string.IsNullOrWhiteSpace(activity.Request) || string.IsNullOrWhiteSpace(activity.RequestType)) return Results.Ok(false);
            if (!string.IsNullOrWhiteSpace(activity.CardNum) && store.ByCard(activity.CardNum) == null) return Results.Ok(false);
            if (activity.RequestType == "ActionCode")
            {
                // "Aktionscode: CODE" must name a running campaign's code.
                var code = activity.Request.Contains(':') ? activity.Request[(activity.Request.IndexOf(':') + 1)..].Trim() : activity.Request.Trim();
                if (!store.Campaigns.Any(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase) && c.Start.Date <= DateTime.Now && c.End >= DateTime.Now)) return Results.Ok(false);
            }
            store.Activities.Add(activity);
            return Results.Ok(true);
        }));

        app.MapPost("/Activity/Cashback", (Cashback cashback) => Locked(() =>
        {
            var ok = !store.Offline.PlatformOffline && cashback != null && store.ByCard(cashback.CardNum) != null && cashback.Agbs
                     && !string.IsNullOrWhiteSpace(cashback.AccountHolder) && IbanValid(cashback.Iban)
                     && store.Campaigns.Any(c => c.CashBack && c.CashBackId == cashback.Id && c.End >= DateTime.Now);
            if (ok) store.CashbackRequests.Add(cashback!);
            return Results.Ok(ok);
        }));

        // ---- invoice scan ------------------------------------------------------------------

        app.MapPost("/InvoiceScan/SubmitInvoice", (InvoiceScanData data) => Locked(() =>
        {
            if (store.Offline.PlatformOffline || store.Offline.InvoiceScanOffline) return Results.Ok(SubmitInvoiceResult.Maintenance);
            var m = store.ByCard(data?.CardNum);
            if (!store.TokenValid(data?.TokenString, m)) return Results.Ok(SubmitInvoiceResult.Error);
            if (m!.User.RalvavexInputBan || data!.ProcessId == Guid.Empty || data.Documents is not { Count: > 0 }
                || data.Documents.Any(d => !Media.LooksLike(d.MimeType, d.Data))
                || (data.Customer?.CardNumber != null && store.ByCard(data.Customer.CardNumber) != m))
                return Results.Ok(SubmitInvoiceResult.Invalid);
            var id = data.ProcessId.ToString();
            if (m.Invoices.All(i => i.InvoiceId != id)) // a repeated submission of the same process is stored once
                m.Invoices.Add(new InvoiceRecord
                {
                    InvoiceId = id, ProcessNumber = id[..8].ToUpperInvariant(), Timestamp = DateTime.Now, Channel = data.Channel,
                    Status = "0", Comment = "In Bearbeitung", InvoiceItems = [], ChildInvoiceIds = [],
                    Documents = data.Documents.OrderBy(d => d.Order).ToList(),
                });
            return Results.Ok(SubmitInvoiceResult.Okay);
        }));

        app.MapPost("/InvoiceScan/InvoiceTransactions", (TransactionRequest req) => Locked(() =>
        {
            var m = store.ByCard(req?.CardNumber);
            if (!store.TokenValid(req?.Token, m)) return refused;
            var (from, to) = (req!.Search?.StartDate ?? DateTime.MinValue, req.Search?.EndDate ?? DateTime.MaxValue);
            return Results.Ok(m!.Invoices.Where(i => i.Timestamp >= from && i.Timestamp <= to).OrderByDescending(i => i.Timestamp).Select(i => new InvoiceTransaction
            {
                ProcessNumber = i.ProcessNumber, InvoiceId = i.InvoiceId, ParentInvoiceId = i.ParentInvoiceId, ChildInvoiceIds = i.ChildInvoiceIds,
                Timestamp = i.Timestamp, ErrorCode = i.ErrorCode, DocumentQuality = i.DocumentQuality, Channel = i.Channel,
                InvoiceDate = i.InvoiceDate, InvoiceNumber = i.InvoiceNumber, DistributerName = i.DistributerName,
                Status = i.Status, Comment = i.Comment, Points = i.Points, InvoiceItems = i.InvoiceItems,
            }).ToList());
        }));

        app.MapPost("/InvoiceScan/InvoicePdf", (InvoicePdfRequest req) => Locked(() =>
        {
            // The app reads StatusCode of the answer without a null check, so refusals are answers too.
            var m = store.ByCard(req?.CardNumber);
            if (!store.TokenValid(req?.Token, m)) return Results.Ok(new InvoicePdfResult { StatusCode = InvoiceStatusCode.Unknown });
            var i = m!.Invoices.FirstOrDefault(x => x.InvoiceId == req!.InvoiceId);
            if (i == null) return Results.Ok(new InvoicePdfResult { StatusCode = InvoiceStatusCode.NotFound });
            if (i.Documents is [{ MimeType: "application/pdf" } single]) return Results.Ok(new InvoicePdfResult { Data = single.Data });
            var lines = new List<string>
            {
                $"Vorgang {i.ProcessNumber} vom {i.Timestamp:dd.MM.yyyy HH:mm}", $"Rechnung {i.InvoiceNumber ?? "-"} vom {i.InvoiceDate:dd.MM.yyyy}",
                $"Händler: {i.DistributerName ?? "-"}", $"Status: {i.Status}  Punkte: {i.Points}", "",
            };
            lines.AddRange(i.InvoiceItems?.Select(x => $"{x.Quantity} x {x.Name}: {x.Points} Punkte {x.Comment}") ?? []);
            lines.AddRange(i.Documents.Select(d => $"Dokument {d.Order + 1}: {d.MimeType}, {d.Data?.Length ?? 0} Bytes"));
            var jpegs = i.Documents.Where(d => d.MimeType is "image/jpeg" or "image/jpg").Select(d => d.Data);
            return Results.Ok(new InvoicePdfResult { Data = Media.Pdf($"Beleg {i.ProcessNumber}", lines, jpegs), StatusCode = InvoiceStatusCode.Ok });
        }));

        // ---- push --------------------------------------------------------------------------

        app.MapPost("/Push/{action}/{contactId}", (string action, string contactId, string? deviceId, [Microsoft.AspNetCore.Mvc.FromBody] string token) => Locked(() =>
        {
            var register = action.StartsWith("Reg", StringComparison.OrdinalIgnoreCase);
            var platform = action.ToLowerInvariant() switch
            {
                "regralvavexpushandroid" or "unregralvavexpushandroid" => "Android",
                "regralvavexpushapplefirebase" or "unregralvavexpushapplefirebase" => "AppleFirebase",
                _ => null,
            };
            if (platform == null) return Results.NotFound();
            var m = store.ByContact(contactId);
            if (!store.TokenValid(token, m)) return refused;
            if (string.IsNullOrWhiteSpace(deviceId)) return Results.BadRequest();
            m!.PushRegistrations.RemoveAll(r => r.DeviceId == deviceId && r.Platform == platform);
            if (register) m.PushRegistrations.Add(new PushRegistration { DeviceId = deviceId, Platform = platform, Registered = DateTime.Now });
            return Results.Ok(true);
        }));

        // ---- files (no credentials) -----------------------------------------------------------

        app.MapGet("/files/{**name}", (string name) =>
        {
            var ext = Path.GetExtension(name).ToLowerInvariant();
            if (ext == ".pdf")
                return Results.File(Media.Pdf(Path.GetFileNameWithoutExtension(name), [$"Dokument: {name}", $"Stand: {DateTime.Today:dd.MM.yyyy}"]), "application/pdf");
            return ext is ".png" or ".jpg" or ".jpeg" or ".gif" or ".webp"
                ? Results.File(Media.PlaceholderPng(name), "image/png")
                : Results.NotFound();
        });
    }

    // ---- computed views ------------------------------------------------------------------------

    private static bool CardMatches(Member m, string? card) =>
        !string.IsNullOrWhiteSpace(card) && (card.Trim() == m.User.CardNum || card.Trim() == m.User.RalvavexCardId);

    private static T UserOf<T>(MemberStore store, Member m) where T : UserView
    {
        var view = JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(m.User))!;
        var (expiring, expiryDate) = store.Expiring(m);
        (view.RalvavexPointsSpecified, view.RalvavexPoints) = (true, store.Available(m));
        (view.RalvavexProvisionalPointsSpecified, view.RalvavexProvisionalPoints) = (true, store.Provisional(m));
        (view.RalvavexNextExpirePointsSpecified, view.RalvavexNextExpirePoints) = (true, expiring);
        (view.RalvavexNextExpirePointsDateSpecified, view.RalvavexNextExpirePointsDate) = (true, expiryDate);
        (view.PointsSeasonSpecified, view.PointsSeason) = (true, store.SeasonPoints(m));
        view.RalvavexStatus = store.TierOf(m).Tier.Name;
        // The same list the app's User.ValidateUser builds after login (the app's UserStatus order).
        var u = m.User;
        view.Status = u.Roles.Contains(User.UserRole.Unregistered) ? [MemberStatus.Unregistered]
            : !u.Roles.Contains(User.UserRole.Ralvavex) ? [MemberStatus.NoRalvavex]
            : new[] { (u.CpLock, MemberStatus.CpLock), (u.RalvavexLock, MemberStatus.RalvavexLock), (!u.AgbConfirmed, MemberStatus.AgbNotConfirmed),
                      (!u.RalvavexAgbConfirmed, MemberStatus.RalvavexAgbNotConfirmed), (!u.PrivacyConfirmed, MemberStatus.PrivacyNotConfirmed) }
                .Where(x => x.Item1).Select(x => x.Item2).ToList();
        return view;
    }

    private static Status StatusOf(MemberStore store, Member m)
    {
        var (tier, next) = store.TierOf(m);
        var (expiring, expiryDate) = store.Expiring(m);
        return new Status
        {
            AccountId = m.User.AccountId, ActiveFlag = !m.User.RalvavexLock && !m.User.CpLock, InputBan = m.User.RalvavexInputBan,
            AvailablePoints = store.Available(m), ProvisionalPoints = store.Provisional(m), SeasonPoints = store.SeasonPoints(m),
            ActualTier = tier.Name, PointsToNextTier = next == null ? 0 : next.MinPoints - store.SeasonPoints(m),
            PointsToExpire = expiring, PointsToExpireDate = expiryDate,
        };
    }

    private static Transaction ToTransaction(Booking b) => new()
    {
        Id = b.Id, Date = b.Date, Type = b.Type, Points = MemberStore.Signed(b), QualFlag = b.QualFlag, Status = b.Status, SubStatus = b.SubStatus,
        Bonuscode = b.Bonuscode, ProductName = b.ProductName ?? b.Type, OrderText = b.OrderText, OrderNumber = b.OrderNumber,
        GoodwillReason = b.GoodwillReason, TransactionType = b.TransactionType,
    };

    private static List<JoinedCampaign> Joined(MemberStore store, Member m) => m.JoinedCampaigns
        .Select(j => (j, c: store.Campaigns.FirstOrDefault(c => c.Id == j.Id)))
        .Where(x => x.c != null)
        .Select(x => new JoinedCampaign { Id = x.j.Id, Code = x.c!.Code, Joined = x.j.Joined, End = x.c.End }).ToList();

    /// <summary>German IBAN (the app only pays out to German accounts) with a valid check sum.</summary>
    private static bool IbanValid(string? iban)
    {
        var s = (iban ?? "").Replace(" ", "").ToUpperInvariant();
        if (s.Length != 22 || !s.StartsWith("DE") || !s.All(char.IsLetterOrDigit)) return false;
        var digits = string.Concat((s[4..] + s[..4]).Select(c => char.IsLetter(c) ? (c - 'A' + 10).ToString() : c.ToString()));
        return BigInteger.Parse(digits) % 97 == 1;
    }
}

/// <summary>The app's Models.User: the platform user plus the status list it derives.</summary>
public class UserView : User
{
    public List<MemberStatus> Status { get; set; } = new();
}

/// <summary>The app's Models.UserAndToken.</summary>
public sealed class UserAndTokenView : UserView
{
    public WelvaZoToken? Token { get; set; }
    public bool PasswordReset { get; set; }
}

/// <summary>Same order (and so the same numbers) as the app's Models.UserStatus.</summary>
public enum MemberStatus { CpLock, NoRalvavex, RalvavexLock, AgbNotConfirmed, RalvavexAgbNotConfirmed, PrivacyNotConfirmed, Unregistered }

/// <summary>The app's Models.App: an entry of the other apps list.</summary>
public sealed class AppView : ELNORO.Data.Models.Support.App
{
    public string? AppStoreId { get; set; }
    public string? PlayStoreId { get; set; }
    public string? ImageUrl { get; set; }
}
