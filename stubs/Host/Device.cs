// Phone stand-in (host): the device's part of MAUI Essentials. Plain net10.0 has no platform
// implementation (AppInfo, DeviceInfo, VersionTracking, MainThread, Launcher, Email, FilePicker,
// Connectivity throw NotImplementedInReferenceAssemblyException), so the host installs its own
// through their internal SetCurrent/SetDefault hooks; likewise the font sizes that XAML names
// (FontSize="Small") and the phone's language. The device is a German Android phone that is
// online; what it would open or send is printed.
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Host;

/// <summary>
/// Installs the host's own Essentials implementations at startup. Install sets the thread culture
/// and registers the named font sizes. It then hands each host class to its Essentials class's
/// internal SetCurrent or SetDefault hook through reflection, so later calls on AppInfo, Launcher,
/// FilePicker and the rest reach these classes.
/// </summary>
public static class Device
{
    public static void Install(UiThread ui, string dataFolder, string? filesFolder)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
            new CultureInfo(Environment.GetEnvironmentVariable("HOST_CULTURE") ?? "de-DE");
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new HostFontSizes());
        Hook(typeof(AppInfo), "SetCurrent", new HostAppInfo());
        Hook(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Hook(typeof(VersionTracking), "SetDefault", new HostVersionTracking(Path.Combine(dataFolder, "versions.txt")));
        Hook(typeof(Launcher), "SetDefault", new HostLauncher());
        Hook(typeof(Email), "SetDefault", new HostEmail());
        FilesFolder = filesFolder;
        Hook(typeof(FilePicker), "SetDefault", new HostFilePicker());
        Hook(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        Hook(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => ui.IsCurrent), (Action<Action>)(a => ui.Dispatch(a)));
    }

    private static void Hook(Type type, string name, params object[] args) =>
        (type.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
         ?? throw new MissingMethodException(type.FullName, name)).Invoke(null, args);

    private sealed class HostAppInfo : IAppInfo
    {
        public string PackageName => "com.example.ralvavex";
        public string Name => "Ralvavex";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public void ShowSettingsUI() => Console.WriteLine("[settings] opens the app's system settings");
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    private sealed class HostDeviceInfo : IDeviceInfo
    {
        public string Model => "Host Phone";
        public string Manufacturer => "Host";
        public string Name => "Host Phone";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Physical;
    }

    /// <summary>The versions launched so far, one a line in a small file beside the app's data.</summary>
    private sealed class HostVersionTracking : IVersionTracking
    {
        private const string Current = "1.0.0", Build = "1";
        private readonly List<string> _versions;

        public HostVersionTracking(string file)
        {
            _versions = File.Exists(file) ? [.. File.ReadAllLines(file).Where(l => l.Length > 0)] : [];
            IsFirstLaunchEver = _versions.Count == 0;
            IsFirstLaunchForCurrentVersion = !_versions.Contains(Current);
            PreviousVersion = _versions.LastOrDefault(v => v != Current);
            if (IsFirstLaunchForCurrentVersion) File.WriteAllLines(file, [.. _versions, Current]);
        }

        public void Track() { }
        public bool IsFirstLaunchEver { get; }
        public bool IsFirstLaunchForCurrentVersion { get; }
        public bool IsFirstLaunchForCurrentBuild => IsFirstLaunchForCurrentVersion;
        public string CurrentVersion => Current;
        public string CurrentBuild => Build;
        public string? PreviousVersion { get; }
        public string? PreviousBuild => PreviousVersion == null ? null : Build;
        public string? FirstInstalledVersion => _versions.FirstOrDefault() ?? Current;
        public string? FirstInstalledBuild => Build;
        public IReadOnlyList<string> VersionHistory => [.. _versions.Append(Current).Distinct()];
        public IReadOnlyList<string> BuildHistory => [Build];
        public bool IsFirstLaunchForVersion(string version) => version == Current && IsFirstLaunchForCurrentVersion;
        public bool IsFirstLaunchForBuild(string build) => build == Build && IsFirstLaunchForCurrentBuild;
    }

    private sealed class HostLauncher : ILauncher
    {
        /// <summary>
        /// Every URI counts as openable here, whereas the platform launchers answer by whether
        /// something on the device can handle it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri) => Print($"[launcher] opens {uri}");

        public Task<bool> OpenAsync(OpenFileRequest request) => Print($"[launcher] opens file {request.File?.FullPath} ({request.Title})");

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

        private static Task<bool> Print(string text)
        {
            Console.WriteLine(text);
            return Task.FromResult(true);
        }
    }

    private sealed class HostEmail : IEmail
    {
        public bool IsComposeSupported => true;

        /// <summary>
        /// Nothing is composed or sent here; the message is only printed, unlike the platform,
        /// which opens a mail composer.
        /// </summary>
        public Task ComposeAsync(EmailMessage? message)
        {
            Console.WriteLine($"[email] to {string.Join(", ", message?.To ?? [])} subject \"{message?.Subject}\": {message?.Body}");
            return Task.CompletedTask;
        }
    }

    /// <summary>The folder the file picker offers (HOST_FILES_DIR); tests may set another.</summary>
    public static string? FilesFolder { get; set; }

    /// <summary>Opens a picked file as the platform's FileResult does (called by the emitted override below).</summary>
    public static Task<Stream> OpenPicked(FileBase file) => Task.FromResult<Stream>(File.OpenRead(file.FullPath));

    /// <summary>
    /// A FileResult whose OpenReadAsync opens the file: FileBase.OpenReadAsync calls the internal virtual
    /// PlatformOpenReadAsync, which throws on plain net10.0; a subclass emitted in an assembly that
    /// ignores Essentials' access checks overrides it with OpenPicked.
    /// </summary>
    private static readonly Lazy<Type> PickedFile = new(() =>
    {
        var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("HostPickedFiles"), AssemblyBuilderAccess.Run);
        assembly.SetCustomAttribute(new CustomAttributeBuilder(
            typeof(System.Runtime.CompilerServices.IgnoresAccessChecksToAttribute).GetConstructor([typeof(string)])!, [typeof(FileBase).Assembly.GetName().Name!]));
        var type = assembly.DefineDynamicModule("HostPickedFiles").DefineType("PickedFile", TypeAttributes.Public | TypeAttributes.Sealed, typeof(FileResult));
        var baseCtor = typeof(FileResult).GetConstructor([typeof(string), typeof(string)])!;
        var ctor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, [typeof(string), typeof(string)]);
        var il = ctor.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0); il.Emit(OpCodes.Ldarg_1); il.Emit(OpCodes.Ldarg_2); il.Emit(OpCodes.Call, baseCtor); il.Emit(OpCodes.Ret);
        var platformOpen = typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
        var open = type.DefineMethod(platformOpen.Name, MethodAttributes.Assembly | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(Task<Stream>), []);
        il = open.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0); il.Emit(OpCodes.Call, typeof(Device).GetMethod(nameof(OpenPicked))!); il.Emit(OpCodes.Ret);
        type.DefineMethodOverride(open, platformOpen);
        return type.CreateType();
    });

    /// <summary>Picking returns the files of the folder named by HOST_FILES_DIR (none without it).</summary>
    private sealed class HostFilePicker : IFilePicker
    {
        public async Task<FileResult?> PickAsync(PickOptions? options = null) =>
            (await PickMultipleAsync(options))?.FirstOrDefault();

        public Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options = null)
        {
            var folder = FilesFolder;
            var files = folder != null && Directory.Exists(folder)
                ? Directory.GetFiles(folder).Order().Select(f => (FileResult)Activator.CreateInstance(PickedFile.Value, f, ContentType(f))!).ToList()
                : [];
            Console.WriteLine($"[file picker] {options?.PickerTitle}: {files.Count} file(s) from {folder ?? "(no HOST_FILES_DIR)"}");
            return Task.FromResult<IEnumerable<FileResult>?>(files);
        }

        private static string ContentType(string path) => Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".pdf" => "application/pdf",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            _ => "application/octet-stream",
        };
    }

    /// <summary>Android's sizes for the named font sizes.</summary>
    private sealed class HostFontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16,
            NamedSize.Caption => 12, _ => 14,
        };
    }

    private sealed class HostConnectivity : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        /// <summary>
        /// Handlers added here are dropped, so ConnectivityChanged never fires, whereas the
        /// platform class raises it when the network changes.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
    }
}
