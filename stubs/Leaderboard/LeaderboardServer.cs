// Stand-in for the online leaderboard service that SaveManager calls, written from those calls
// alone; not that service. The board lives in memory. It listens on 127.0.0.1 and also answers a
// request sent to it as to a proxy (GET http://HOST/lb/...), routed by its path.
using System.Collections.Concurrent;
using System.Net;
using Microsoft.AspNetCore.Http.Features;

public static class LeaderboardServer
{
    public const string PrivateCode = "YOUR_PRIVATE_LEADERBOARD_CODE";
    public const string PublicCode = "YOUR_PUBLIC_LEADERBOARD_CODE";

    /// <summary>
    /// Arguments: PORT [PRIVATE_CODE PUBLIC_CODE]; the codes default to the game's own.
    /// </summary>
    public static void Main(string[] args)
    {
        var app = args.Length > 2 ? Start(int.Parse(args[0]), args[1], args[2]) : Start(int.Parse(args[0]));
        Console.WriteLine($"Leaderboard stand-in listening on http://127.0.0.1:{args[0]}");
        app.WaitForShutdown();
    }

    /// <summary>
    /// GET /lb/{privateCode}/add/{name}/{score} keeps one entry per name, the higher score;
    /// GET /lb/{publicCode}/pipe/ answers "name|score" lines, highest first; anything else is 404.
    /// </summary>
    public static WebApplication Start(int port, string privateCode = PrivateCode, string publicCode = PublicCode)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        var app = builder.Build();
        var board = new ConcurrentDictionary<string, int>();
        app.Run(context =>
        {
            var target = context.Features.Get<IHttpRequestFeature>().RawTarget;
            var parts = new Uri(new Uri("http://127.0.0.1"), target).AbsolutePath.Split('/');
            if (parts.Length == 6 && parts[1] == "lb" && parts[2] == privateCode && parts[3] == "add" && int.TryParse(parts[5], out var score))
            {
                board.AddOrUpdate(WebUtility.UrlDecode(parts[4]), score, (_, old) => Math.Max(old, score));
                return context.Response.WriteAsync("OK");
            }
            if (parts.Length == 5 && parts[1] == "lb" && parts[2] == publicCode && parts[3] == "pipe" && parts[4] == "")
                return context.Response.WriteAsync(string.Concat(board.OrderByDescending(entry => entry.Value).Select(entry => $"{entry.Key}|{entry.Value}\n")));
            context.Response.StatusCode = 404;
            return Task.CompletedTask;
        });
        app.Start();
        return app;
    }
}
