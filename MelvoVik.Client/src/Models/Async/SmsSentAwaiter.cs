using System.Collections.Concurrent;

namespace MelvoVik.Client.Models.Async;

/// <summary>
/// Awaits the per-part results of one SMS send; completes once every part has reported.
/// </summary>
public class SmsSentAwaiter
{
    private static readonly ConcurrentDictionary<string, SmsSentAwaiter> _sending = new();

    private readonly TaskCompletionSource<SmsSentResult> _completion = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly string _resultId;
    private readonly int _partsCount;
    private int _reportedCount;
    private bool _success = true;

    public SmsSentAwaiter(string resultId, int partsCount)
    {
        _resultId = resultId;
        _partsCount = partsCount;
        _sending[resultId] = this;
    }

    public Task<SmsSentResult> Task => _completion.Task;

    /// <summary>
    /// One part of the send identified by resultId has gone (success) or failed.
    /// </summary>
    public static void SetPartResult(string resultId, bool success)
    {
        if (!_sending.TryGetValue(resultId, out var awaiter))
            return;

        lock (awaiter)
        {
            awaiter._success &= success;
            if (++awaiter._reportedCount < awaiter._partsCount)
                return;
        }
        awaiter.Complete(awaiter._success);
    }

    /// <summary>
    /// The send was refused before any part went.
    /// </summary>
    public void SetFailed() => Complete(false);

    private void Complete(bool success)
    {
        _sending.TryRemove(_resultId, out _);
        _completion.TrySetResult(new SmsSentResult(_resultId, _partsCount, success));
    }
}
