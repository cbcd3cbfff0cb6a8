// Stand-in for the maker's TS.MvvmLight.Command.RelayCommand (not published): hands on to MVVM
// Light's RelayCommand (MvvmLightLibsStd10).
using System;

namespace TS.MvvmLight.Command
{
    public class RelayCommand : GalaSoft.MvvmLight.Command.RelayCommand
    {
        public RelayCommand(Action execute) : base(execute)
        {
        }
    }
}
