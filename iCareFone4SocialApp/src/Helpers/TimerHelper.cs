/*
 * Drives a simulated progress value on a System.Timers timer. Each tick adds AccumulateValue to
 * CurProcess and reports it through ActionUpdateTimerProgress until the value passes MaxProcess.
 * The ceiling is then raised by 2 and progress resumes, until the ceiling equals 100 and the timer
 * stops itself. Ticks run on a thread-pool thread, not the UI thread. StopTimer also clears the
 * callback, so it must be set again before a restart.
 */
using System;
using System.Timers;

namespace iCareFone4SocialApp.Helpers
{
    public class TimerHelper
    {
        private Timer _timer;
        private static readonly double DefaultInterval = 500;
        private static readonly double DefaultInitializeProcess = 0;
        private static readonly double DefaultMaxProcess = 2.0;
        private static readonly double DefaultAccumulateValue = 0.01;
        private double _curProcess = DefaultInitializeProcess;
        private double _maxProcess = DefaultMaxProcess;
        private double _timerInterval = DefaultInterval;
        private double _accumulateValue = DefaultAccumulateValue;

        public TimerHelper() { }

        public bool IsEnabled()
        {
            if (_timer == null)
            {
                return false;
            }
            return _timer.Enabled;
        }

        public bool IsAccelerated { get; set; }

        public Action<double> ActionUpdateTimerProgress { get; set; }

        public double CurProcess
        {
            get { return _curProcess; }
            set { _curProcess = value; }
        }

        /// <summary>
        /// Negative values fall back to the defaults, while zero is accepted, for this setter and
        /// the two below.
        /// </summary>
        public double MaxProcess
        {
            get { return _maxProcess; }
            set { _maxProcess = value >= 0 ? value : DefaultMaxProcess; }
        }

        public double TimerInterval
        {
            get { return _timerInterval; }
            set { _timerInterval = value >= 0 ? value : DefaultInterval; }
        }

        public double AccumulateValue
        {
            get { return _accumulateValue; }
            set { _accumulateValue = value >= 0 ? value : DefaultAccumulateValue; }
        }

        /// <summary>
        /// The share of the 0–100 range above the current ceiling: with MaxProcess 2, Factor is
        /// 0.98.
        /// </summary>
        public double Factor
        {
            get { return (100 - MaxProcess) / 100; }
        }

        private void Init()
        {
            if (_timer == null)
            {
                // The interval is read only when the timer is created, so changing
                // TimerInterval has no effect until the timer is stopped and started again.
                _timer = new Timer(TimerInterval);
            }
        }

        public void StartTimer()
        {
            Init();
            // Each call adds another handler, so calling StartTimer twice without StopTimer in
            // between makes each tick advance progress twice.
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
        }

        public void StopTimer()
        {
            // Does nothing once the timer has stopped, e.g. on its own at 100.
            if (_timer == null)
            {
                return;
            }
            _timer.Elapsed -= Timer_Elapsed;
            _timer.Enabled = false;
            ActionUpdateTimerProgress = null;
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }

        public void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With the defaults (0.01 per 500 ms tick, ceiling 2), progress climbs just past 2 in
            // about 200 ticks, roughly 100 s. The next tick raises the ceiling to 4 instead of
            // advancing.
            if (CurProcess <= MaxProcess)
            {
                CurProcess += AccumulateValue;
                ActionUpdateTimerProgress?.Invoke(CurProcess);
                return;
            }

            // Stopping needs the ceiling to equal exactly 100, which the +2 steps reach only from
            // an even starting ceiling such as the default 2.
            if (MaxProcess == 100)
            {
                StopTimer();
            }
            else
            {
                MaxProcess += 2.0;
            }
        }
    }
}
