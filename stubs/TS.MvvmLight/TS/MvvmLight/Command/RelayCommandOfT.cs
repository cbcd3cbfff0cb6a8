// Stand-in for the maker's TS.MvvmLight.Command.RelayCommand<T> (not published): hands on to MVVM
// Light's RelayCommand<T> (MvvmLightLibsStd10).
using System;

namespace TS.MvvmLight.Command
{
    public class RelayCommand<T> : GalaSoft.MvvmLight.Command.RelayCommand<T>
    {
        public RelayCommand(Action<T> execute) : base(execute)
        {
        }

        public RelayCommand(Action<T> execute, bool keepTargetAlive) : base(execute, keepTargetAlive)
        {
        }
    }
}
