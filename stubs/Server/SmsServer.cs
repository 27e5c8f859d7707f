// Stand-in for the messaging web app: the SignalR hub that the phone keeps connected to, the sign-in
// stand-in, the SMS order and what the hub received (the wire contract in ../shared/DESIGN.md).
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;

namespace MelvoVik.Server;

public static class SmsServer
{
    public static WebApplication Build(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSignalR();
        builder.Services.AddSingleton<ServerState>();
        var app = builder.Build();
        var state = app.Services.GetRequiredService<ServerState>();

        // The hub answers 401 to a missing or unknown token; WebSockets carry it in the query.
        app.Use(async (context, next) =>
        {
            var token = context.Request.Query["access_token"].FirstOrDefault()
                ?? context.Request.Headers.Authorization.ToString().Replace("Bearer ", "");
            if (context.Request.Path.StartsWithSegments("/hubs/sms") && !state.Tokens.ContainsKey(token))
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            else
                await next();
        });
        app.MapHub<SmsHub>("/hubs/sms");

        app.MapGet("/api/auth/{provider}", (string provider) =>
        {
            var token = Guid.NewGuid().ToString("N");
            state.Tokens[token] = provider;
            return Results.Redirect($"myapp://#access_token={token}&refresh_token={Guid.NewGuid():N}&expires_in=3600");
        });
        // Orders a send from every connected device.
        app.MapPost("/api/sms", async (SmsOrder order, IHubContext<SmsHub> hub) =>
        {
            var resultId = Guid.NewGuid().ToString();
            await hub.Clients.All.SendAsync("SendSms", resultId, order.FromPhoneNo, order.ToPhoneNo, order.Text);
            return resultId;
        });
        app.MapGet("/api/log", () => state.Log);
        return app;
    }
}

public record SmsOrder(string FromPhoneNo, string ToPhoneNo, string Text);

public record HubLog(string Method, object[] Args);

public class ServerState
{
    public ConcurrentDictionary<string, string> Tokens { get; } = new();
    public ConcurrentQueue<HubLog> Log { get; } = new();
}

public class SmsHub(ServerState state) : Hub
{
    public void AddDevice(string deviceNm, List<string> phoneNos) => state.Log.Enqueue(new(nameof(AddDevice), [deviceNm, phoneNos]));

    public void SmsSent(JsonElement result) => state.Log.Enqueue(new(nameof(SmsSent), [result]));

    public void ReceiveSms(string fromPhoneNo, string toPhoneNo, string text) =>
        state.Log.Enqueue(new(nameof(ReceiveSms), [fromPhoneNo, toPhoneNo, text]));
}
