using System;
using System.Threading;

namespace Torlafen.Installer.Application.ViewModel
{
    /// <summary>
    /// Moves a value toward a target on a timer, by the step its rate gives each tick, raising
    /// Progress each time, and ends exactly on the target.
    /// </summary>
    public class PercentAnimation : IDisposable
    {
        /// <summary>
        /// Gives the step of the next tick from the current value and the target.
        /// </summary>
        public delegate double RateCalculationDelegate(double current, double target);

        /// <summary>
        /// A constant step: a whole 0 to 1 takes a second.
        /// </summary>
        public static readonly RateCalculationDelegate StaticRate = (current, target) => 0.02;

        /// <summary>
        /// A step that shrinks as the value nears its target, above a floor so that it arrives.
        /// </summary>
        public static readonly RateCalculationDelegate InvertedProximityRateCalculation =
            (current, target) => Math.Max(0.002, Math.Abs(target - current) * 0.08);

        private const int TickMilliseconds = 20;

        private readonly object _sync = new object();

        private RateCalculationDelegate _rate;

        private Timer _timer;

        private double _to;

        private double _value;

        public PercentAnimation(double from, double to, RateCalculationDelegate rate)
        {
            _value = from;
            _to = to;
            _rate = rate;
        }

        public event EventHandler<double> Progress;

        public bool IsAnimating
        {
            get
            {
                lock (_sync)
                {
                    return _timer != null;
                }
            }
        }

        public void Dispose()
        {
            StopAnimation();
        }

        public void StartAnimation()
        {
            lock (_sync)
            {
                _timer ??= new Timer(Tick, null, TickMilliseconds, TickMilliseconds);
            }
        }

        /// <summary>
        /// Once this returns, Progress is not raised again.
        /// </summary>
        public void StopAnimation()
        {
            lock (_sync)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void UpdateToValue(double to, RateCalculationDelegate rate)
        {
            lock (_sync)
            {
                _to = to;
                _rate = rate;
            }
        }

        private void Tick(object state)
        {
            lock (_sync)
            {
                if (_timer == null)
                {
                    return;
                }

                double step = _rate(_value, _to);
                _value = Math.Abs(_to - _value) <= step ? _to : _value + Math.Sign(_to - _value) * step;
                if (_value == _to)
                {
                    StopAnimation();
                }

                Progress?.Invoke(this, _value);
            }
        }
    }
}
