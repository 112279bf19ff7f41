// Phone stand-in (host): the platform side of MAUI — the window, the handlers that make pages
// "shown", the system dialogs (alerts, action sheets, prompts), the WebView's page, and the
// appearing/disappearing a platform raises when the page on screen changes. Stands in for the
// Android handlers and activity, which plain net10.0 does not have.
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Host;

/// <summary>The app's services plus what the platform adds: the dialogs, found by AlertManager as keyed services.</summary>
public sealed class PlatformServices(IServiceProvider app, Dialogs dialogs) : IServiceProvider, IKeyedServiceProvider
{
    public object? GetService(Type serviceType) => app.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)dialogs.Alert,
        "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)dialogs.ActionSheet,
        "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)dialogs.Prompt,
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
    };

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for key {serviceKey}");
}

/// <summary>The open system dialog, answered by the user's next input.</summary>
public sealed class Dialogs
{
    public string? Text { get; private set; }
    private Func<string, bool>? _answer;

    public bool Pending => _answer != null;

    public Task<bool> Alert(Page page, AlertArguments a)
    {
        var result = new TaskCompletionSource<bool>();
        var buttons = a.Accept == null ? $"[{a.Cancel}]" : $"[1 {a.Accept}] [2 {a.Cancel}]";
        Open($"[alert] {a.Title}: {a.Message} {buttons}", s =>
            result.TrySetResult(a.Accept != null && (s is "1" or "yes" or "y" or "ok" || Same(s, a.Accept))));
        return result.Task;
    }

    public Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var result = new TaskCompletionSource<string>();
        var buttons = a.Buttons.Where(b => b != null).ToList();
        if (a.Destruction != null) buttons.Add(a.Destruction);
        Open($"[sheet] {a.Title}: {string.Join(" ", buttons.Select((b, i) => $"[{i + 1} {b}]"))} [{a.Cancel}]", s =>
        {
            var chosen = int.TryParse(s, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1]
                : buttons.FirstOrDefault(b => Same(s, b));
            return result.TrySetResult(chosen ?? a.Cancel);
        });
        return result.Task;
    }

    public Task<string> Prompt(Page page, PromptArguments a)
    {
        var result = new TaskCompletionSource<string>();
        Open($"[prompt] {a.Title}: {a.Message} ({a.Placeholder}) [{a.Accept}] [{a.Cancel}]; answer <text>, or answer alone to cancel", s =>
            result.TrySetResult(s.Length == 0 ? null! : s));
        return result.Task;
    }

    /// <summary>Answers the open dialog.</summary>
    public void Answer(string text)
    {
        var answer = _answer;
        (_answer, Text) = (null, null);
        answer?.Invoke(text.Trim());
    }

    private void Open(string text, Func<string, bool> answer) => (Text, _answer) = (text, answer);

    private static bool Same(string a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}

/// <summary>A platform view standing in for any element; connecting it makes the element "shown".</summary>
public class StandInHandler<T>() : ElementHandler<T, object>(new PropertyMapper<T, IElementHandler>()) where T : class, IElement
{
    protected override object CreatePlatformElement() => new();
}

/// <summary>The platform view of a page or view: with it IsPlatformEnabled is set, so dialogs open.</summary>
public class ViewStandIn() : ViewHandler<IView, object>(new PropertyMapper<IView, IViewHandler>())
{
    protected override object CreatePlatformView() => new();
}

/// <summary>The browser in a WebView: its page's form fields are what the user filled in ("form name=value").</summary>
public sealed class WebViewStandIn : ViewStandIn
{
    public Dictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);

    public override void Invoke(string command, object? args)
    {
        if (args is EvaluateJavaScriptAsyncRequest request)
        {
            // The field the script reads: getElementById('x'), getElementsByName('x')[0], querySelector('#x').
            var match = Regex.Match(request.Script, @"(?:getElementById|getElementsByName|querySelector)\(\\*['""]#?([^'""\\]+)");
            string? value = null;
            if (match.Success && Fields.TryGetValue(match.Groups[1].Value, out var v))
                value = request.Script.Contains(".checked") ? (v is "1" or "true" or "on" or "yes" ? "true" : "false") : v;
            // Several reads joined with '+' (e.g. a + '|' + b): each gives its field's text, an unfilled
            // field "" (a checkbox false), and the quoted pieces between them stay.
            var parts = Regex.Matches(request.Script, @"(?:getElementById|getElementsByName|querySelector)\(\\*['""]#?([^'""\\]+)[^.]*\.(value|checked)|'([^']*)'");
            if (parts.Count(p => p.Groups[1].Success) > 1)
                value = string.Concat(parts.Select(p => !p.Groups[1].Success ? p.Groups[3].Value
                    : p.Groups[2].Value == "checked" ? (Fields.GetValueOrDefault(p.Groups[1].Value) is "1" or "true" or "on" or "yes" ? "true" : "false")
                    : Fields.GetValueOrDefault(p.Groups[1].Value) ?? ""));
            Console.WriteLine($"[web] script reads {(match.Success ? match.Groups[1].Value : "?")} -> {value ?? "null"}");
            request.SetResult(value!);
            return;
        }

        base.Invoke(command, args);
    }
}

/// <summary>The activity and its window: gives handlers, raises appearing/disappearing.</summary>
public sealed class Phone(IMauiContext context, Application app, Window window)
{
    private Page? _shown;
    private Page? _root;

    public Window Window => window;

    public void Start()
    {
        Attach(app);
        Attach(window);
        // The dialogs are looked up once the window's alert manager subscribes.
        var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window)!;
        alerts.GetType().GetMethod("Subscribe")!.Invoke(alerts, null);
        window.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Window.Page)) Sync(); };
        window.ModalPushed += (_, _) => Sync();
        window.ModalPopped += (_, _) => Sync();
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
        Sync();
    }

    /// <summary>The page the user sees: the top modal page, else the shell's current page.</summary>
    public Page? Top
    {
        get
        {
            var root = window.Page;
            var page = root?.Navigation.ModalStack.LastOrDefault() ?? (root is Shell shell ? shell.CurrentPage : root);
            while (page is NavigationPage nav) page = nav.CurrentPage;
            return page;
        }
    }

    public bool IsModal => window.Page?.Navigation.ModalStack.Count > 0;

    /// <summary>Gives new pages their handlers and raises disappearing/appearing when the page on screen changed (then true).</summary>
    public bool Sync()
    {
        var root = window.Page;
        if (root != _root)
        {
            if (_root != null) _root.Handler = null;
            _root = root;
            if (root is Shell shell) shell.Navigated += (_, _) => Sync();
        }

        if (root != null)
        {
            Attach(root);
            // The platform builds the page of the tab on screen when it shows it.
            if (root is Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content }) content.GetOrCreateContent();
            foreach (var page in root.Navigation.ModalStack.Concat(root.Navigation.NavigationStack)) Attach(page);
        }

        var top = Top;
        if (top != null) Attach(top);
        if (top == _shown) return false;
        if (_shown != null) ((IPageController)_shown).SendDisappearing();
        _shown = top;
        if (top != null) ((IPageController)top).SendAppearing();
        return true;
    }

    public void Attach(Element? element)
    {
        if (element == null || element.Handler != null) return;
        IElementHandler handler = element switch
        {
            WebView => new WebViewStandIn(),
            IView => new ViewStandIn(),
            IWindow => new StandInHandler<IWindow>(),
            _ => new StandInHandler<IApplication>(),
        };
        handler.SetMauiContext(context);
        element.Handler = handler;
    }
}
