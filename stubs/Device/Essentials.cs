// Stand-ins for the MAUI Essentials platform services that net10.0 lacks, installed through their internal
// SetDefault: secure storage in memory, a launcher that prints each URL it opens, and a web authenticator
// that follows the sign-in URL over HTTP to its callback.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Maui.Authentication;

namespace MelvoVik.Device;

public static class Essentials
{
    public static void Install()
    {
        SetDefault(typeof(SecureStorage), new MemorySecureStorage());
        SetDefault(typeof(Launcher), new PrintingLauncher());
        SetDefault(typeof(WebAuthenticator), new HttpWebAuthenticator());
    }

    private static void SetDefault(Type type, object implementation) =>
        type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);
}

public class MemorySecureStorage : ISecureStorage
{
    private readonly ConcurrentDictionary<string, string> _values = new();

    public Task<string?> GetAsync(string key) => Task.FromResult(_values.GetValueOrDefault(key));

    public Task SetAsync(string key, string value) => Task.FromResult(_values[key] = value);

    public bool Remove(string key) => _values.TryRemove(key, out _);

    public void RemoveAll() => _values.Clear();
}

public class PrintingLauncher : ILauncher
{
    public List<Uri> Opened { get; } = new();

    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri)
    {
        Opened.Add(uri);
        Console.WriteLine($"launcher: {uri}");
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

public class HttpWebAuthenticator : IWebAuthenticator
{
    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options) => AuthenticateAsync(options, default);

    public async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options, CancellationToken cancellationToken)
    {
        using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        using var response = await http.GetAsync(options.Url, cancellationToken);
        // The sign-in ends when the web app redirects to the callback; anything else is a cancelled sign-in.
        var location = response.Headers.Location;
        if (location is null || !location.ToString().StartsWith(options.CallbackUrl!.ToString()))
            throw new TaskCanceledException($"{(int)response.StatusCode} {options.Url}");
        return new WebAuthenticatorResult(location);
    }
}
