// Stand-in for the maker's TS.ControlLib.Controls.TSTimeButton (not published): a Button that keeps a
// bool flag and can be held disabled for a count of seconds (SetWaitTime; 0 or less enables it).
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using TS.ControlLib.Helpers;

namespace TS.ControlLib.Controls
{
    public class TSTimeButton : Button
    {
        private DispatcherTimer _timer;

        public bool GetBoolValue()
        {
            return AttachedHelper.GetBoolValue(this);
        }

        public void SetBoolValue(bool value)
        {
            AttachedHelper.SetBoolValue(this, value);
        }

        public void SetWaitTime(int seconds)
        {
            _timer?.Stop();
            IsEnabled = seconds <= 0;
            if (seconds > 0)
            {
                _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
                _timer.Tick += (s, e) =>
                {
                    _timer.Stop();
                    IsEnabled = true;
                };
                _timer.Start();
            }
        }
    }
}
