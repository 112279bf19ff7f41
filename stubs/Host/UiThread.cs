// Phone stand-in (host): the phone's one UI thread and its dispatcher. Stands in for the platform's
// main looper: one thread runs all queued work; its SynchronizationContext brings async
// continuations back to it, and MAUI's IDispatcher/IDispatcherProvider run work on it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Host;

public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    /// <summary>Marks the host's own work, which does not count as the app being busy.</summary>
    private static readonly object HostWork = new();
    private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();
    private readonly Thread _thread;
    private volatile bool _running;

    public UiThread()
    {
        _thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
        _thread.Start();
    }

    /// <summary>Tick count when the app's last work item on this thread ended.</summary>
    public long LastActivity { get; private set; } = Environment.TickCount64;

    public bool IsCurrent => Thread.CurrentThread == _thread;

    public bool Idle => _queue.Count == 0 && !_running;

    private void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var (callback, state) in _queue.GetConsumingEnumerable())
        {
            _running = true;
            try
            {
                callback(state);
            }
            catch (Exception e)
            {
                // On a phone an unhandled exception ends the app; here it is shown and the app goes on.
                Console.WriteLine($"[crash] {e.GetType().Name}: {e.Message}\n  {e.StackTrace?.Split('\n')[0].Trim()}");
            }
            finally
            {
                _running = false;
                if (state != HostWork) LastActivity = Environment.TickCount64;
            }
        }
    }

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object? state) => Run(() => d(state)).GetAwaiter().GetResult();

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs the action on the UI thread; the task ends when it has run. hostWork: the host's own look.</summary>
    public Task Run(Action action, bool hostWork = false)
    {
        if (IsCurrent)
        {
            action();
            return Task.CompletedTask;
        }

        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(_ =>
        {
            try { action(); done.SetResult(); }
            catch (Exception e) { done.SetException(e); }
        }, hostWork ? HostWork : null);
        return done.Task;
    }

    // IDispatcher: every thread is handed this one dispatcher, as the app has one UI thread.
    public bool IsDispatchRequired => !IsCurrent;

    public bool Dispatch(Action action)
    {
        Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action) => Task.Delay(delay).ContinueWith(_ => Dispatch(action)) != null;

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    public IDispatcher? GetForCurrentThread() => this;

    private sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        private Timer? _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => ui.Dispatch(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
