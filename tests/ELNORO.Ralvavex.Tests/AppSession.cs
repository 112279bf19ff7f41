using System.Diagnostics;
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using ELNORO.Ralvavex.Services.Caching;
using ELNORO.Ralvavex.Services.Settings;
using Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Plugin.Firebase.CloudMessaging;
using WelvaZoService;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELNORO.Ralvavex.Tests;

/// <summary>
/// The app as MauiProgram joins it, started in the phone stand-in's platform pieces against the
/// replacement server in-process, each session on its own server, store and cache.
/// </summary>
public sealed class AppSession : IAsyncDisposable
{
    private static UiThread _ui;
    private static int _http;

    public WebApplication Server { get; private init; }
    public MemberStore Store => Server.Store();
    public string Address { get; private init; }
    public string DataFolder { get; private init; }
    public Dialogs Dialogs { get; } = new();
    public Phone Phone { get; private set; }
    public IServiceProvider Services { get; private set; }

    /// <summary>Starts the app on a fresh phone; with a card and password the user logs in first.</summary>
    public static async Task<AppSession> StartAsync(string card = null, string password = null)
    {
        var (server, address) = await WelvaZoServer.StartAsync();
        var session = new AppSession
        {
            Server = server,
            Address = address,
            DataFolder = Directory.CreateTempSubdirectory("ralvavex-").FullName,
        };
        await session.LaunchAsync();
        if (card != null)
        {
            var login = await session.PageModelAsync<ViewModels.User.LoginViewModel>();
            await session.DoAsync(() => { login.UserName = card; login.Password = password; });
            await session.TapAsync(login.LoginTappedCommand);
            await session.UntilAsync(() => session.Location.StartsWith("//Tabs/"));
        }

        return session;
    }

    /// <summary>Starts the app as a phone does, on what the phone has stored so far.</summary>
    public async Task LaunchAsync()
    {
        Platform();
        SettingsService.WelvaZoServiceUrl = Address;
        SettingsService.CashbackTermsUrl = Address + "files/Teilnahmebedingungen_Punkteauszahlen.pdf";
        CachingService.DatabasePath = Path.Combine(DataFolder, "cache.db3");
        WeakReferenceMessenger.Default.Reset();
        // A start is a new process: the push service stand-in forgets the former app's handlers.
        foreach (var handlers in CrossFirebaseCloudMessaging.Current.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            handlers.SetValue(CrossFirebaseCloudMessaging.Current, null);

        await _ui.Run(() =>
        {
            var app = MauiProgram.CreateMauiApp();
            Services = new PlatformServices(app.Services, Dialogs);
            var context = new MauiContext(Services);
            var application = (Application)Services.GetRequiredService<IApplication>();
            var window = (Window)((IApplication)application).CreateWindow(new ActivationState(context));
            Phone = new Phone(context, application, window);
            Phone.Start();
        });
        await SettleAsync();
    }

    private static void Platform()
    {
        if (_ui != null)
            return;

        _ui = new UiThread();
        Host.Device.Install(_ui, Directory.CreateTempSubdirectory("ralvavex-device-").FullName, null);
        DispatcherProvider.SetCurrent(_ui);
        ActivitySource.AddActivityListener(new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
            ActivityStarted = _ => Interlocked.Increment(ref _http),
            ActivityStopped = _ => Interlocked.Decrement(ref _http),
        });
    }

    /// <summary>The route the shell shows, with the modal page on top.</summary>
    public string Location => OnUi(() => Shell.Current?.CurrentState.Location.ToString());

    public Page Top => OnUi(() => Phone.Top);

    /// <summary>The view model of the page on top, once it is one of the given type.</summary>
    public async Task<T> PageModelAsync<T>() where T : class
    {
        await UntilAsync(() => Top?.BindingContext is T);
        return OnUi(() => (T)Top.BindingContext);
    }

    public T OnUi<T>(Func<T> func)
    {
        T result = default;
        _ui.Run(() => result = func(), true).GetAwaiter().GetResult();
        return result;
    }

    /// <summary>Runs a user's action on the UI thread and waits until the app has settled.</summary>
    public async Task DoAsync(Action action)
    {
        await _ui.Run(action);
        await SettleAsync();
    }

    /// <summary>Runs a command as a tap does (on the UI thread) and waits until the app has settled.</summary>
    public Task TapAsync(System.Windows.Input.ICommand command, object parameter = null) =>
        DoAsync(() => command.Execute(parameter));

    /// <summary>Answers the open dialog and returns its text.</summary>
    public async Task<string> AnswerAsync(string answer = "1")
    {
        await UntilAsync(() => Dialogs.Pending);
        var text = Dialogs.Text;
        await _ui.Run(() => Dialogs.Answer(answer));
        await SettleAsync();
        return text;
    }

    public async Task UntilAsync(Func<bool> condition, int seconds = 20)
    {
        var watch = Stopwatch.StartNew();
        while (!OnUi(condition))
        {
            if (watch.Elapsed.TotalSeconds > seconds)
                throw new TimeoutException($"Still waiting; the app shows {Location} ({Dialogs.Text})");
            await Task.Delay(50);
        }
    }

    /// <summary>Waits until the UI thread is idle, no request is open and nothing ran for a while, or a dialog waits.</summary>
    public async Task SettleAsync()
    {
        var watch = Stopwatch.StartNew();
        var quietSince = Environment.TickCount64;
        while (watch.ElapsedMilliseconds < 20000)
        {
            await Task.Delay(30);
            if (OnUi(() => Phone.Sync()))
                quietSince = Environment.TickCount64;
            var calm = Environment.TickCount64 - Math.Max(quietSince, _ui.LastActivity);
            if (_ui.Idle && Volatile.Read(ref _http) == 0 && (calm >= 300 || Dialogs.Pending))
                return;
        }
    }

    public async ValueTask DisposeAsync()
    {
        while (Dialogs.Pending)
            await _ui.Run(() => Dialogs.Answer(""));
        await Server.StopAsync();
        await Server.DisposeAsync();
    }
}
