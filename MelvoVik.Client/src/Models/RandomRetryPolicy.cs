/*
 * SignalR reconnect policy that waits a random delay and eventually stops retrying.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace MelvoVik.Client.Models;

public class RandomRetryPolicy : IRetryPolicy
{
    private readonly Random _random = new Random();

    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
        // Returning null tells SignalR to stop reconnecting, which happens once more than 1000
        // retries have already run.
        if (retryContext.PreviousRetryCount > 1000L) return null;
        // The upper bound of Next is exclusive, so the delay is 2, 3 or 4 seconds.
        return TimeSpan.FromSeconds(_random.Next(2, 5));
    }
}
