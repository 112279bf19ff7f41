/*
 * Exercises the Ralvavex tab: the dashboard's points, the statement over a chosen date range,
 * campaigns, the cashback order with its IBAN checks, and the PDF pages. StartAsync logs in as
 * card 4711001, waits until the tab is shown and closes an in-app news page if one opened. Tests
 * then open detail pages through the dashboard's GetDetailsCommand and change that member on the
 * in-memory server under the store lock. Expected points follow from the seeded balance of 18,700
 * plus or minus the bookings each test adds. The server's answers are read from dialogs through
 * AnswerAsync, and the last test calls the signed-points converter directly.
 */
using System.Globalization;
using System.Text;
using ELNORO.Ralvavex.Models.Ralvavex;
using ELNORO.Ralvavex.ViewModels;
using ELNORO.Ralvavex.ViewModels.Base;
using ELNORO.Ralvavex.ViewModels.Ralvavex;
using WelvaZoService;
using ServerType = ELNORO.Data.Models.Ralvavex.TransactionType;

namespace ELNORO.Ralvavex.Tests;

public class RalvavexTabTests
{
    /// <summary>
    /// A German IBAN that passes the checksum. The tests change its last digit or its length to get
    /// invalid IBANs.
    /// </summary>
    private const string Iban = "DE89 3704 0044 0532 0130 00";
    /// <summary>
    /// Navigating a campaign page to this URL is what joins the campaign in the tests below.
    /// </summary>
    private const string Participate = "http://campaign.com#participateaction";

    private static async Task<(AppSession, RalvavexViewModel)> StartAsync()
    {
        var s = await AppSession.StartAsync(card: "4711001", password: "Ralvavex#1");
        // Waits for the tab itself rather than a login or another User page, then settles so that
        // an in-app news page has had time to open before the check below.
        await s.UntilAsync(() => s.Location.StartsWith("//Tabs/Ralvavex") && !s.Location.Contains("User/"));
        await s.SettleAsync();
        // An in-app news page may or may not be on top after login, so it is closed only if it is
        // there.
        if (s.Top.BindingContext is AppNewsViewModel news)
            await s.TapAsync(news.CloseTappedCommand);
        return (s, await s.PageModelAsync<RalvavexViewModel>());
    }

    /// <summary>
    /// First takes the first dashboard item of that type and throws if there is none.
    /// </summary>
    private static RalvavexPageItem Item(RalvavexViewModel dash, RalvavexPageItemType type) => dash.PageItems.First(p => p.Type == type);

    /// <summary>
    /// Taps the item the way the dashboard does and returns the page model of type T that opens.
    /// </summary>
    private static async Task<T> OpenAsync<T>(AppSession s, RalvavexViewModel dash, RalvavexPageItemType type) where T : class
    {
        await s.TapAsync(dash.GetDetailsCommand, Item(dash, type));
        return await s.PageModelAsync<T>();
    }

    private static Task BackAsync(AppSession s) => s.DoAsync(() => Shell.Current.GoToAsync(".."));

    private static void Change(AppSession s, Action<Member> change)
    {
        // Changes the logged-in member on the server under the store's Sync lock, as every store
        // edit in these tests is made.
        lock (s.Store.Sync) change(s.Store.ByCard("4711001"));
    }

    /// <summary>
    /// Creates a booking dated now. Its type defaults to Negativ, so points added this way lower
    /// the balance.
    /// </summary>
    private static Booking Booked(int points, ServerType type = ServerType.Negativ) => new() { Date = DateTime.Now, Points = points, TransactionType = type };

    [Fact]
    public async Task Dashboard_shows_the_servers_points_and_a_pull_refreshes_them()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        var status = Item(dash, RalvavexPageItemType.Status);
        // The balance arrives after the page does, so the test waits until it reads 18.700 in
        // German digit grouping. The status level is Gold.
        await s.UntilAsync(() => status.Text02 == "18.700");
        Assert.Equal("Gold", status.Text04);

        // A positive booking of 1000 raises the balance to 18,700 + 1,000 = 19,700 once the
        // refresh runs.
        Change(s, m => m.Bookings.Add(Booked(1000, ServerType.Positiv)));
        await s.TapAsync(dash.UpdateDataCommand);
        Assert.Equal("19.700", status.Text02);
    }

    [Fact]
    public async Task Statement_lists_a_chosen_range_with_totals_and_opens_a_booking()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        var statement = await OpenAsync<StatementViewModel>(s, dash, RalvavexPageItemType.Status);
        await s.UntilAsync(() => !statement.IsRefreshing);

        // A booking with neither product name nor order text has no name; the chosen range stays.
        Change(s, m => m.Bookings.Add(new Booking { Date = DateTime.Today.AddDays(-270), Points = 50, TransactionType = ServerType.Positiv }));
        // A range from 310 to 240 days back includes the booking added 270 days back.
        await s.DoAsync(() => { statement.StartDate = DateTime.Today.AddDays(-310); statement.EndDate = DateTime.Today.AddDays(-240); });
        await s.TapAsync(statement.UpdateDataCommand);
        // The range holds three bookings, and the middle one is the new booking without a name.
        // The totals are 3150 in and -1500 out, and the end date set before the refresh is kept.
        Assert.Equal(["Ralvaclean 10 l", null, "Thermobecher (1 Stück)"], statement.TransactionList.Select(t => t.FullName));
        Assert.Equal((3150, -1500), (statement.GesamtsummeEinkuenfteValue, statement.GesamtsummeAbzuegeValue));
        Assert.Equal(DateTime.Today.AddDays(-240), statement.EndDate.Date);

        // A tap selects the row; clearing the selection afterwards opens nothing more.
        await s.DoAsync(() => statement.SelectedItem = statement.TransactionList[2]);
        // Selecting a row opens that booking's page under Statement. The page shows its order
        // number and sub-status.
        var booking = await s.PageModelAsync<ViewModels.Ralvavex.TransactionViewModel>();
        Assert.EndsWith("/Statement/Transaction", s.Location);
        Assert.Equal(("P-100231", "Gebucht"), (booking.TransactionItem.OrderNumber, booking.TransactionItem.SubStatus));

        await BackAsync(s);
        // Von = Bis = the day before a booking: that booking is not in the range.
        await s.DoAsync(() => { statement.StartDate = DateTime.Today.AddDays(-181); statement.EndDate = DateTime.Today.AddDays(-181); });
        await s.TapAsync(statement.UpdateDataCommand);
        // A range with no bookings gives an empty list and two totals of zero.
        Assert.Empty(statement.TransactionList);
        Assert.Equal((0, 0), (statement.GesamtsummeEinkuenfteValue, statement.GesamtsummeAbzuegeValue));
    }

    [Fact]
    public async Task A_campaign_is_joined_by_code_and_a_cashback_campaign_only_with_a_valid_IBAN()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        var list = await OpenAsync<CampaignsViewModel>(s, dash, RalvavexPageItemType.Campaigns);
        // The server serves three campaigns, and the list fills after the page has opened.
        await s.UntilAsync(() => list.CampaignList?.Count == 3);

        await s.TapAsync(list.GetCampaignDetailsCommand, list.CampaignList.Single(c => c.Code == "FRUEHLING"));
        var page = await s.PageModelAsync<CampaignViewModel>();
        Assert.Contains(Participate, page.CampaignHtml);
        // For the code campaign, navigating to the participate URL without a holder or IBAN joins
        // it. The server confirms, the app returns to the list with the campaign joined, and an
        // activity holding the code is stored.
        await s.DoAsync(() => page.WebNavigate(Participate, null, null, false));
        Assert.Contains("Ihr Aktionscode ist eingegangen", await s.AnswerAsync());
        await s.UntilAsync(() => s.Top.BindingContext == list);
        Assert.True(list.CampaignList.Single(c => c.Code == "FRUEHLING").Joined);
        Assert.Contains(s.Store.Activities, a => a.Request == "Aktionscode: FRUEHLING");

        await s.TapAsync(list.GetCampaignDetailsCommand, list.CampaignList.Single(c => c.CashBack));
        page = await s.PageModelAsync<CampaignViewModel>();
        // The cashback campaign passes a holder and an IBAN. With the last digit changed the
        // checksum fails, the dialog asks the user to check the IBAN, and no request reaches the
        // server.
        await s.DoAsync(() => page.WebNavigate(Participate, "Anna Becker", "DE89 3704 0044 0532 0130 01", true));
        Assert.EndsWith(": \nBitte überprüfen Sie Ihre eingegebene IBAN.\n [Okay]", await s.AnswerAsync());
        Assert.Empty(s.Store.CashbackRequests);

        // With the valid IBAN the request is sent, the app returns to the list and the campaign
        // shows as joined.
        await s.DoAsync(() => page.WebNavigate(Participate, "Anna Becker", Iban, true));
        Assert.Contains("Ihre Daten sind eingegangen", await s.AnswerAsync());
        await s.UntilAsync(() => s.Top.BindingContext == list);
        Assert.True(list.CampaignList.Single(c => c.CashBack).Joined);
        Assert.Equal("CB-HERB", Assert.Single(s.Store.CashbackRequests).Id);
    }

    [Fact]
    public async Task A_cashback_order_shows_in_balance_and_statement_and_a_second_one_must_wait()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        var cashback = await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        // Before any order, the slider runs from 2500 up to the full balance of 18700.
        Assert.Equal((CashbackState.Normal, 2500d, 18700d), (cashback.CurrentState, cashback.MinValue, cashback.MaxValue));

        // 2704 snaps down to 2700 on the 10-point grid, which leaves 18700 - 2700 = 16000 points.
        await s.DoAsync(() => { cashback.SliderValue = 2704; cashback.AccountHolder = "Anna Becker"; cashback.Iban = Iban; cashback.IsConfirmed = true; });
        Assert.Equal((2700d, 16000d), (cashback.SliderValue, cashback.RestPoints));
        await s.TapAsync(cashback.SubmitCommand);
        Assert.Equal(CashbackState.Success, cashback.CurrentState);
        var order = Assert.Single(s.Store.ByCard("4711001").CashbackOrders);
        // The order is stored with those 2700 points, a payout of 2430 and the IBAN without
        // spaces.
        Assert.Equal((2700, 2430L, "DE89370400440532013000"), (order.BonusPoints, order.Payout, order.Iban));

        await s.TapAsync(cashback.CloseTappedCommand);
        // After closing, the dashboard shows 16.000, and the statement's newest booking is the
        // payout of -2700.
        await s.UntilAsync(() => Item(dash, RalvavexPageItemType.Status).Text02 == "16.000");
        var statement = await OpenAsync<StatementViewModel>(s, dash, RalvavexPageItemType.Status);
        await s.UntilAsync(() => statement.TransactionList?.FirstOrDefault()?.ProductName == "Punkteauszahlung");
        Assert.Equal(-2700, statement.TransactionList[0].Points);

        await BackAsync(s);
        cashback = await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        // Reopening the page right after an order shows the waiting state with 180 days left.
        Assert.Equal((CashbackState.WaitUntilNext, 180), (cashback.CurrentState, cashback.RemainingDays));
    }

    [Fact]
    public async Task Bonus_points_table_and_cashback_terms_open_in_the_PDF_page()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        // The item becomes visible only after loading, so the test waits for it before opening the
        // PDF.
        await s.UntilAsync(() => Item(dash, RalvavexPageItemType.BonusPointTable).IsVisible);
        var pdf = await OpenAsync<PdfViewerViewModel>(s, dash, RalvavexPageItemType.BonusPointTable);
        await s.UntilAsync(() => pdf.PdfDocumentStream != null);
        // Every PDF file starts with the %PDF signature, so the first four bytes show that a real
        // PDF was loaded.
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf.PdfDocumentStream, 0, 4));

        await BackAsync(s);
        var cashback = await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        await s.TapAsync(cashback.ShowInfoCommand);
        var info = await s.PageModelAsync<CashbackInfoViewModel>();
        // The terms open in the same PDF page, nested under the cashback info page.
        await s.TapAsync(info.ShowTermsCommand);
        pdf = await s.PageModelAsync<PdfViewerViewModel>();
        await s.UntilAsync(() => pdf.PdfDocumentStream?.Length > 0);
        Assert.EndsWith("Cashback/CashbackInfoView/PdfViewer", s.Location);
    }

    [Fact]
    public async Task Cashback_state_follows_rights_then_points_then_waiting_time()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        async Task<CashbackViewModel> Reopen()
        {
            await BackAsync(s);
            return await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        }

        // A failed first load is loaded again by the retry.
        var tokens = s.OnUi(() => { lock (s.Store.Sync) { var all = s.Store.Tokens.ToList(); s.Store.Tokens.Clear(); return all; } });
        var cashback = await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        Assert.Equal(CashbackState.ErrorUserData, cashback.CurrentState);
        Change(s, m => { m.User.RalvavexBurn = false; tokens.ForEach(t => s.Store.Tokens.Add(t.Key, t.Value)); });
        // The retry then loads the data, and a member without the burn right gets
        // RalvavexBurnError.
        await s.TapAsync(cashback.RetryLoadDataCommand);
        Assert.Equal(CashbackState.RalvavexBurnError, cashback.CurrentState);

        // Too few points are told before a waiting time.
        Change(s, m => { m.User.RalvavexBurn = true; m.Bookings.Add(Booked(17000)); m.CashbackOrders.Add(new CashbackOrderRecord { Date = DateTime.Now.AddDays(-100) }); });
        cashback = await Reopen();
        // 18700 - 17000 = 1700 is below the minimum of 2500. That state is reported although an
        // order from 100 days back would also mean waiting.
        Assert.Equal((CashbackState.NotEnoughPoints, 1700d), (cashback.CurrentState, cashback.ActPoints));

        // Removing the last booking restores 18700 points. The order from 100 days back leaves 180
        // - 100 = 80 days to wait.
        Change(s, m => m.Bookings.RemoveAt(m.Bookings.Count - 1));
        cashback = await Reopen();
        Assert.Equal((CashbackState.WaitUntilNext, 80), (cashback.CurrentState, cashback.RemainingDays));

        // The slider's top is the balance rounded down to the 10-point grid.
        Change(s, m => { m.CashbackOrders.Clear(); m.Bookings.Add(Booked(6353)); });
        cashback = await Reopen();
        // 18700 - 6353 = 12347, which is rounded down to 12340.
        Assert.Equal((CashbackState.Normal, 12340d), (cashback.CurrentState, cashback.MaxValue));
    }

    [Fact]
    public async Task An_order_is_refused_when_the_server_reports_less_points_or_a_recent_order_since_loading()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        var cashback = await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        // The form is filled while the loaded balance is still 18700.
        await s.DoAsync(() => { cashback.SliderValue = 5000; cashback.AccountHolder = "Anna Becker"; cashback.Iban = Iban; cashback.IsConfirmed = true; });

        // After loading, the server balance drops to 18700 - 15000 = 3700, so the submit is
        // refused with the new balance.
        Change(s, m => m.Bookings.Add(Booked(15000)));
        await s.TapAsync(cashback.SubmitCommand);
        Assert.Contains("Ihr Punktestand hat sich geändert. Sie verfügen derzeit über 3.700 Punkte", await s.AnswerAsync());

        // The balance is back, but an order placed now on the server makes the submit fail with
        // the 180-day wait.
        Change(s, m => { m.Bookings.RemoveAt(m.Bookings.Count - 1); m.CashbackOrders.Add(new CashbackOrderRecord { Date = DateTime.Now }); });
        await s.TapAsync(cashback.SubmitCommand);
        Assert.Contains("Bitte warten Sie 180 Tage", await s.AnswerAsync());
        // The single order is the one the test added, so no second order was stored.
        Assert.Single(s.Store.ByCard("4711001").CashbackOrders);
    }

    [Fact]
    public async Task The_IBAN_must_be_German_22_characters_with_a_valid_checksum_and_stops_the_order()
    {
        var (s, dash) = await StartAsync();
        await using var _ = s;
        var cashback = await OpenAsync<CashbackViewModel>(s, dash, RalvavexPageItemType.Cashback);
        // Sets the IBAN on the UI thread and reads the error text the view model derives from it.
        string Error(string iban) => s.OnUi(() => { cashback.Iban = iban; return cashback.IbanError; });

        const string invalid = "Bitte geben Sie eine gültige IBAN an.";
        // Blank input counts as invalid. A valid Austrian IBAN is refused as not German.
        Assert.Equal(invalid, Error(" "));
        Assert.Equal("Die Auszahlung ist nur auf ein deutsches Bankkonto möglich.", Error("AT61 1904 3002 3457 3201"));
        // A missing digit (21 characters), a wrong checksum digit and a non-alphanumeric character
        // all give the general error.
        Assert.All(new[] { "DE89 3704 0044 0532 0130 0", "DE89 3704 0044 0532 0130 01", "DE89 3704 0044 0532 0130 0!" }, i => Assert.Equal(invalid, Error(i)));
        // Lower case and spaces are accepted and leave an empty error.
        Assert.Equal("", Error("de89 3704 0044 0532 0130 00"));

        await s.DoAsync(() => { cashback.AccountHolder = "Anna Becker"; cashback.IsConfirmed = true; cashback.Iban = "DE89 3704 0044 0532 0130 01"; });
        // An invalid IBAN stops the submit: the state stays Normal and no order is stored.
        await s.TapAsync(cashback.SubmitCommand);
        Assert.Equal(CashbackState.Normal, cashback.CurrentState);
        Assert.Empty(s.Store.ByCard("4711001").CashbackOrders);
    }

    [Fact]
    public async Task Signed_points_follow_the_booking_type_and_int_max_means_no_amount()
    {
        await using var s = await AppSession.StartAsync();
        // The converter is taken from the application's resources, where bindings get it.
        var converter = s.OnUi(() => (IMultiValueConverter)Application.Current.Resources["TransactionTypeToSignedStringConverter"]);
        object Convert(params object[] values) => s.OnUi(() => converter.Convert(values, typeof(string), null, CultureInfo.CurrentCulture));

        // The sign comes from the booking type, not from the value. -1200 as ProvisionalPositiv
        // shows "+ 1.200", and 300 as Negativ shows "- 300", both in German digit grouping.
        Assert.Equal("+ 1.200", Convert(-1200, TransactionType.ProvisionalPositiv));
        Assert.Equal("- 300", Convert(300, TransactionType.Negativ));
        // int.MaxValue means no amount and shows "i.A.". An Empty type or a missing type gives
        // null.
        Assert.Equal("i.A.", Convert(int.MaxValue, TransactionType.Negativ));
        Assert.Null(Convert(5, TransactionType.Empty));
        Assert.Null(Convert(5));
    }
}
