// The phone stand-in's UI thread: a SynchronizationContext that runs what is posted to it in order on
// one thread, and MAUI's dispatcher over it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace MelvoVik.Device;

public class UiThread : SynchronizationContext, IDispatcherProvider, IDispatcher
{
    private readonly BlockingCollection<Action> _queue = new();
    private readonly Thread _thread = Thread.CurrentThread;

    /// <summary>
    /// Runs main on the calling thread, as the UI thread, until its task ends.
    /// </summary>
    public static void Run(Func<Task> main)
    {
        var previous = Current;
        var ui = new UiThread();
        SetSynchronizationContext(ui);
        DispatcherProvider.SetCurrent(ui);
        try
        {
            var task = main();
            task.ContinueWith(_ => ui.Dispatch(() => { }));
            while (!task.IsCompleted)
                ui._queue.Take()();
            task.GetAwaiter().GetResult();
        }
        finally
        {
            SetSynchronizationContext(previous);
        }
    }

    public override void Post(SendOrPostCallback d, object? state) => Dispatch(() => d(state));

    public IDispatcher? GetForCurrentThread() => this;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}
