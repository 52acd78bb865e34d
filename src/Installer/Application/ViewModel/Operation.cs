/*
 * Base for installer steps. It holds a title, a relative weight, a State and an error message, and
 * it smooths progress changes through a PercentAnimation. Small changes are applied at once,
 * larger ones are animated from the current value, and an animation that is already running is
 * retargeted instead of restarted.
 */
using Torlafen.Common.UI.WPF;

using System;

using static Torlafen.Installer.Application.ViewModel.PercentAnimation;

namespace Torlafen.Installer.Application.ViewModel
{
    public class Operation : ViewModelBase
    {
        public Operation (string title, int relativeLength)
        {
            Title = title;
            RelativeLength = relativeLength;
        }


        public string ErrorMessage
        {
            get => _errorMessage;
            protected set 
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public double ProgressPercentage
        {
            get => _progressPercentage;
            private set
            {
                _progressPercentage = value;
                OnPropertyChanged(nameof(ProgressPercentage));
            }
        }

        public int RelativeLength { get; }

        public ActionState State
        {
            get => _state;
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged(nameof(State));
                }

            }
        }

        public string Title { get;  }

        private string _errorMessage;

        
        private double _progressPercentage;

        private ActionState _state;

        private PercentAnimation CurrentPercentAnimation { get; set; }


        public void SetProgressPercentage (double value, RateCalculationDelegate rateCalculation)
        {
            // A change of 0.03 or less is written directly after any animation is stopped and
            // discarded, so 0.50 to 0.52 jumps while 0.50 to 0.90 is animated.
            if (Math.Abs(value - ProgressPercentage) <= 0.03)
            {
                if (CurrentPercentAnimation != null)
                {
                    CurrentPercentAnimation.StopAnimation();
                    CurrentPercentAnimation.Dispose();
                    CurrentPercentAnimation = null;
                }
                
                ProgressPercentage = value;
            }
            else
            {
                // A running animation keeps its current position and only receives a new target
                // and rate.
                if (CurrentPercentAnimation?.IsAnimating == true)
                {
                    //We're updating an existing animation
                    CurrentPercentAnimation.UpdateToValue(value, rateCalculation);
                    return;
                }

                //We're resuming animation from current percentage
                CurrentPercentAnimation?.Dispose();
                CurrentPercentAnimation = new PercentAnimation(ProgressPercentage, value, rateCalculation);
                CurrentPercentAnimation.Progress += (s, newValue) =>
                {
                    // Animation ticks can only raise ProgressPercentage, so a tick below the
                    // current value cannot move the bar backwards. Only the direct path above can
                    // lower it.
                    if (newValue >= ProgressPercentage) ProgressPercentage = newValue;
                };
                CurrentPercentAnimation.StartAnimation();
            }
        }
    }
}
