// Stand-in for Telerik UI for .NET MAUI's start-up registration (UseTelerik). The stand-in controls
// need no handlers; the call makes the library part of the app before its pages' XAML is read.
using Microsoft.Maui.Hosting;

namespace Telerik.Maui.Controls.Compatibility;

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseTelerik(this MauiAppBuilder builder) => builder;
}
