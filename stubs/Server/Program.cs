// Server stand-in (the app's backend, which can't be had here): entry point — parses the options, starts the HTTPS server and prints the one "server listening on ..." line a start script waits for.
using ServerStandIn;

ServerOptions options;
try
{
    options = ServerOptions.Parse(args);
}
catch (ArgumentException e)
{
    Console.Error.WriteLine(e.Message);
    Console.Error.WriteLine(ServerOptions.Usage);
    return 2;
}
if (options.ShowHelp)
{
    Console.WriteLine(ServerOptions.Usage);
    return 0;
}

StandInServer server;
try
{
    server = StandInServer.Create(options);
    await server.App.StartAsync();
}
catch (Exception e) when (e is IOException or InvalidDataException or System.Text.Json.JsonException)
{
    Console.Error.WriteLine($"server failed to start: {e.Message}");
    return 1;
}

Console.WriteLine(server.ListeningLine());
await server.App.WaitForShutdownAsync();
return 0;
