// Stand-in for Telerik UI for .NET MAUI's XAML namespace: maps the Telerik XAML namespace to the
// CLR namespace of this stand-in.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Controls")]
