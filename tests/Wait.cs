using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

namespace Torlafen.Tests
{
    /// <summary>
    /// Waits, with a bound, for what the timers and async handlers of the code under test do.
    /// </summary>
    public static class Wait
    {
        public static async Task Until(Func<bool> condition, int timeoutMs = 5000)
        {
            var waited = Stopwatch.StartNew();
            while (!condition() && waited.ElapsedMilliseconds < timeoutMs)
            {
                await Task.Delay(10);
            }
            Assert.True(condition(), $"Not true after {timeoutMs} ms.");
        }
    }
}
