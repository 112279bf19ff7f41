// Replacement for the WelvaZo platform server, which can't be had here: entry point.
// Start: dotnet run --project stubs/WelvaZoService -- --urls http://127.0.0.1:<port>
// In-process (tests): WelvaZoService.WelvaZoServer.Build(args) / StartAsync(url).
using WelvaZoService;

var app = WelvaZoServer.Build(args);
app.Run();

/// <summary>Public so a referencing test project can name the entry assembly's program.</summary>
public partial class Program;
