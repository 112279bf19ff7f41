// Phone stand-in (host): starts the app as a phone would and lets a user work it from a console.
// Stands in for the phone (its UI thread, Essentials, window, handlers, dialogs, display, touch and
// push service). Each screen is printed as text; commands are read from standard input, one a line
// (piped input works the same; at its end the host quits). "help" lists the commands.
//
// Environment: WELVAZO_SERVICE_URL (the replacement server, e.g. http://127.0.0.1:5000/; required),
// HOST_DATA_DIR (the phone's storage: the app's cache database and version file; default host-data
// beside the host's build output; a new folder is a fresh install), HOST_FILES_DIR
// (what the file picker offers), HOST_GALLERY_DIR (the photo gallery), HOST_CULTURE (the phone's
// language, default de-DE), HOST_SETTLE_MS (quiet time after which the app counts as settled,
// default 700).
using System.Diagnostics;
using Switch = Microsoft.Maui.Controls.Switch;
using System.Reflection;
using ELNORO.Ralvavex;
using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.Services.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Plugin.Firebase.CloudMessaging;

namespace Host;

public static class Program
{
    private const string Help = """
        commands: tap <text> | type <n or placeholder>=<text> (fields; switches on/off, pickers item or n,
        dates dd.MM.yyyy, sliders a number) | pick <row n> | drag <row n> <row m> | back |
        answer <yes|no|n|text> | push <pushId> <pushType> | go <route> | link <url> | form <name>=<value> |
        pull (pull to refresh) | wait <ms> | show | quit
        """;

    private static UiThread _ui = null!;
    private static Phone _phone = null!;
    private static readonly Dialogs Dialogs = new();
    private static Screen _screen = new();
    private static int _http;

    public static int Main()
    {
        var url = Environment.GetEnvironmentVariable("WELVAZO_SERVICE_URL");
        if (string.IsNullOrWhiteSpace(url))
        {
            Console.Error.WriteLine("Set WELVAZO_SERVICE_URL to the replacement server, e.g. http://127.0.0.1:5000/ (or use stubs/Host/run.sh).");
            return 2;
        }

        url = url.TrimEnd('/') + "/";
        SettingsService.WelvaZoServiceUrl = url;
        // The replacement server serves any PDF named under files/.
        SettingsService.CashbackTermsUrl = url + "files/Teilnahmebedingungen_Punkteauszahlen.pdf";
        var data = Path.GetFullPath(Environment.GetEnvironmentVariable("HOST_DATA_DIR") ?? Path.Combine(AppContext.BaseDirectory, "host-data"));
        Directory.CreateDirectory(data);
        CachingService.DatabasePath = Path.Combine(data, "cache.db3");
        NativeMedia.MediaGallery.GalleryFolder = Environment.GetEnvironmentVariable("HOST_GALLERY_DIR");
        var settle = int.TryParse(Environment.GetEnvironmentVariable("HOST_SETTLE_MS"), out var ms) ? ms : 700;
        CountHttpRequests();

        _ui = new UiThread();
        Device.Install(_ui, data, Environment.GetEnvironmentVariable("HOST_FILES_DIR"));
        DispatcherProvider.SetCurrent(_ui);
        Console.WriteLine($"[host] server {url}, data {data}");

        _ui.Run(() =>
        {
            var services = new PlatformServices(MauiProgram.CreateMauiApp().Services, Dialogs);
            var context = new MauiContext(services);
            var app = (Application)services.GetRequiredService<IApplication>();
            var window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
            _phone = new Phone(context, app, window);
            _phone.Start();
        }).GetAwaiter().GetResult();
        Settle(settle);

        var echo = Console.IsInputRedirected;
        while (Console.ReadLine() is { } line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith('#')) continue;
            if (echo) Console.WriteLine($"> {line}");
            if (line == "quit") break;
            var (verb, arg) = line.IndexOf(' ') is var i and > 0 ? (line[..i], line[(i + 1)..].Trim()) : (line, "");
            try
            {
                // While a dialog is open it takes the input, as it is modal.
                if (Dialogs.Pending) _ui.Run(() => Dialogs.Answer(verb == "answer" ? arg : line)).Wait();
                else if (verb == "wait") Thread.Sleep(int.Parse(arg));
                else if (verb == "help") { Console.WriteLine(Help); continue; }
                else if (verb != "show") _ui.Run(() => Command(verb, arg)).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Console.WriteLine($"[host] {e.GetBaseException().Message}");
            }

            Settle(settle);
        }

        return 0;
    }

    /// <summary>Runs a user's command on the UI thread.</summary>
    private static void Command(string verb, string arg)
    {
        var shell = _phone.Window.Page as Shell;
        switch (verb)
        {
            case "tap":
                // Texts that react to a tap come before plain labels that merely contain the text.
                Tap(Find(_screen.Targets.OrderBy(t => t.Plain && !t.Text.StartsWith(arg, StringComparison.OrdinalIgnoreCase)), arg, t => t.Text)
                    ?? throw new ArgumentException($"nothing to tap: {arg}"), arg);
                break;
            case "type":
                var (name, value) = Split(arg);
                Type(int.TryParse(name, out var n) && n >= 1 && n <= _screen.Fields.Count ? _screen.Fields[n - 1]
                    : Find(_screen.Fields, name, FieldName) ?? throw new ArgumentException($"no field {name}"), value);
                break;
            case "pick":
                Pick(int.TryParse(arg, out var r) && r >= 1 && r <= _screen.Rows.Count ? _screen.Rows[r - 1] : throw new ArgumentException($"no row {arg}"));
                break;
            case "drag":
                // A long press on one row dragged over another: the drag and drop gestures' commands.
                var rows = arg.Split(' ').Select(a => int.TryParse(a, out var x) && x >= 1 && x <= _screen.Rows.Count ? _screen.Rows[x - 1] : throw new ArgumentException($"no row {a}")).ToArray();
                var drag = (rows[0].Content as View)?.GestureRecognizers.OfType<DragGestureRecognizer>().FirstOrDefault() ?? throw new ArgumentException("that row cannot be dragged");
                var drop = (rows[^1].Content as View)?.GestureRecognizers.OfType<DropGestureRecognizer>().FirstOrDefault() ?? throw new ArgumentException("nothing can be dropped there");
                drag.DragStartingCommand?.Execute(drag.DragStartingCommandParameter);
                drop.DragOverCommand?.Execute(drop.DragOverCommandParameter);
                break;
            case "back":
                if (_phone.IsModal || shell?.Navigation.NavigationStack.Count > 1) Watch(shell!.GoToAsync(".."));
                else Console.WriteLine("[host] back would leave the app");
                break;
            case "go":
                Watch(shell!.GoToAsync(arg));
                break;
            case "push":
                var parts = arg.Split(' ', 2);
                var push = new Dictionary<string, string> { ["pushId"] = parts[0] };
                // A push sent without a type carries no pushType key.
                if (parts.Length > 1) push["pushType"] = parts[1];
                // The push service reports taps from its own thread.
                Task.Run(() => CrossFirebaseCloudMessaging.Current.RaiseNotificationTapped(new FCMNotification(push)));
                break;
            case "link":
                var web = _screen.WebViews.FirstOrDefault() ?? throw new ArgumentException("no web page on screen");
                if (((IWebView)web).Navigating(WebNavigationEvent.NewPage, arg)) Console.WriteLine($"[web] app keeps {arg} from opening");
                else
                {
                    Console.WriteLine($"[web] opens {arg}");
                    ((IWebView)web).Navigated(WebNavigationEvent.NewPage, arg, WebNavigationResult.Success);
                }
                break;
            case "pull":
                // The finger pulling a list down: the platform sets the refresh view refreshing.
                (_phone.Top?.GetVisualTreeDescendants().OfType<RefreshView>().FirstOrDefault(r => r.IsEnabled)
                    ?? throw new ArgumentException("nothing to pull on screen")).IsRefreshing = true;
                break;
            case "form":
                var (field, text) = Split(arg);
                var page = _screen.WebViews.FirstOrDefault()?.Handler as WebViewStandIn ?? throw new ArgumentException("no web page on screen");
                page.Fields[field] = text;
                break;
            default:
                throw new ArgumentException(verb == "answer" ? "no dialog is open" : $"unknown command {verb}; help lists them");
        }
    }

    /// <summary>Shows what a navigation the user started failed with.</summary>
    private static void Watch(Task task) => task.ContinueWith(t => Console.WriteLine($"[host] {t.Exception?.GetBaseException().Message}"),
        TaskContinuationOptions.OnlyOnFaulted);

    private static void Tap(Screen.Target target, string text)
    {
        // A text in a label is tapped through the span that holds it, if that span reacts to taps.
        if (target.Element is Label { FormattedText: { } formatted } label && formatted.Spans.FirstOrDefault(s =>
                s.Text?.Contains(text, StringComparison.OrdinalIgnoreCase) == true && s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) is { } span)
        {
            SendTapped(span.GestureRecognizers.OfType<TapGestureRecognizer>().First(), label);
            return;
        }

        switch (target.Element)
        {
            // A finger on a button presses, lets go, and so clicks it.
            case IButton button when target.Element is VisualElement { IsEnabled: true }: button.Pressed(); button.Released(); button.Clicked(); return;
            case MenuItem item: ((IMenuItemController)item).Activate(); return;
            case ShellSection section: ((IShellItemController)section.Parent).ProposeSection(section, true); return;
            case Screen.Row row: Pick(row); return;
            case VisualElement { IsEnabled: false }: throw new ArgumentException($"{target.Text} is disabled");
        }

        // A text is tapped through what holds it: the nearest element with a tap gesture or table cell, else its row.
        for (var e = target.Element as Element; e != null && e != target.Row?.List; e = e.Parent)
        {
            if (e is Cell cell)
            {
                typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(cell, null);
                return;
            }

            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                SendTapped(tap, view);
                return;
            }
        }

        if (target.Row != null) Pick(target.Row);
        else throw new ArgumentException($"{target.Text} does not react to a tap");
    }

    private static void Pick(Screen.Row row)
    {
        switch (row.List)
        {
            case ListView list when list.IsGroupingEnabled: list.NotifyRowTapped(row.Group, row.Index, null); break;
            case ListView list: list.NotifyRowTapped(row.Index, null); break;
            case CarouselView carousel: carousel.CurrentItem = row.Item; break;
            // A list that selects nothing reacts to taps on its rows.
            case SelectableItemsView { SelectionMode: SelectionMode.None } when row.Content is View view
                && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap:
                SendTapped(tap, view);
                break;
            case SelectableItemsView { SelectionMode: SelectionMode.Multiple } items: items.SelectedItems.Add(row.Item); break;
            case SelectableItemsView items: items.SelectedItem = row.Item; break;
            default: throw new ArgumentException("this list takes no selection");
        }
    }

    private static void SendTapped(TapGestureRecognizer tap, View view) =>
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!
            .Invoke(tap, [view, null]);

    private static void Type(View field, string value)
    {
        bool On() => value.ToLowerInvariant() is "on" or "1" or "true" or "yes" or "ja";
        switch (field)
        {
            case InputView input: input.Text = value; break;
            case Switch s: s.IsToggled = On(); break;
            case CheckBox c: c.IsChecked = On(); break;
            case Picker p:
                var items = p.Items.ToList();
                p.SelectedIndex = int.TryParse(value, out var n) && n >= 1 && n <= items.Count ? n - 1
                    : items.FindIndex(i => i.Contains(value, StringComparison.OrdinalIgnoreCase));
                break;
            case DatePicker d: d.Date = DateTime.ParseExact(value, "dd.MM.yyyy", null); break;
            case Slider sl: sl.Value = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
        }
    }

    private static string FieldName(View field) => field switch
    {
        InputView i => i.Placeholder,
        Picker p => p.Title,
        _ => "",
    } ?? "";

    /// <summary>The first whose text is the given one, else the first that contains it.</summary>
    private static T? Find<T>(IEnumerable<T> items, string text, Func<T, string> textOf) where T : class =>
        items.FirstOrDefault(t => string.Equals(textOf(t), text, StringComparison.OrdinalIgnoreCase))
        ?? items.FirstOrDefault(t => textOf(t).Contains(text, StringComparison.OrdinalIgnoreCase));

    private static (string, string) Split(string arg) =>
        arg.IndexOf('=') is var i and > 0 ? (arg[..i].Trim(), arg[(i + 1)..]) : throw new ArgumentException("expected name=value");

    /// <summary>
    /// Waits until the app has settled — the UI thread idle, no HTTP request open, and nothing run
    /// for the quiet time (or a dialog waiting for the user), at most 20 s — then prints the screen.
    /// </summary>
    private static void Settle(int quiet)
    {
        var watch = Stopwatch.StartNew();
        var start = Environment.TickCount64;
        while (watch.ElapsedMilliseconds < 20000)
        {
            Thread.Sleep(50);
            var changed = false;
            _ui.Run(() => changed = _phone.Sync(), true).Wait();
            if (changed) start = Environment.TickCount64;
            var calm = Environment.TickCount64 - Math.Max(start, _ui.LastActivity);
            if (_ui.Idle && Volatile.Read(ref _http) == 0 && (calm >= quiet || Dialogs.Pending && calm >= 100)) break;
        }

        _ui.Run(() =>
        {
            _screen = Screen.Read(_phone);
            foreach (var web in _screen.WebViews) _phone.Attach(web);
            foreach (var line in _screen.Lines) Console.WriteLine(line);
            if (Dialogs.Text != null) Console.WriteLine(Dialogs.Text);
        }, true).Wait();
    }

    /// <summary>Counts the app's open HTTP requests (HttpClient reports each as an activity).</summary>
    private static void CountHttpRequests() => ActivitySource.AddActivityListener(new ActivityListener
    {
        ShouldListenTo = source => source.Name == "System.Net.Http",
        Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
        ActivityStarted = _ => Interlocked.Increment(ref _http),
        ActivityStopped = _ => Interlocked.Decrement(ref _http),
    });
}
