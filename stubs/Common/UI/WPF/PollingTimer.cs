// Replacement for the maker's Torlafen.Common.UI.WPF library: a timer that polls an async function.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Torlafen.Common.UI.WPF
{
    /// <summary>
    /// Runs a function every interval between Start and Stop, never two runs at once, and goes on
    /// after a run throws.
    /// </summary>
    public class PollingTimer
    {
        private readonly Func<Task> _poll;
        private readonly int _intervalMs;
        private readonly SemaphoreSlim _running = new SemaphoreSlim(1, 1);
        private CancellationTokenSource _stop;

        public PollingTimer(string name, Func<Task> poll, int intervalMs)
        {
            Name = name;
            _poll = poll;
            _intervalMs = intervalMs;
        }

        public string Name { get; }

        public void Start()
        {
            lock (_running)
            {
                if (_stop == null)
                {
                    _stop = new CancellationTokenSource();
                    _ = PollAsync(_stop.Token);
                }
            }
        }

        public void Stop()
        {
            lock (_running)
            {
                _stop?.Cancel();
                _stop = null;
            }
        }

        private async Task PollAsync(CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(_intervalMs, stop);
                    await _running.WaitAsync(stop);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                try
                {
                    await _poll();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"{Name}: {ex.Message}");
                }
                finally
                {
                    _running.Release();
                }
            }
        }
    }
}
