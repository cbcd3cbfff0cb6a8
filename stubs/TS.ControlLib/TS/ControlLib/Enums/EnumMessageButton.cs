// Stand-in for the maker's TS.ControlLib.Enums.EnumMessageButton (not published): the buttons of a
// TSMessageBox. The callers name the first button and the second button by several names each, so
// those names share one value (RightButton is the yes button, the first one); OK and Cancel combine as
// flags to ask for both buttons.
using System;

namespace TS.ControlLib.Enums
{
    [Flags]
    public enum EnumMessageButton
    {
        None = 0,
        OK = 1,
        Yes = OK,
        OKButton = OK,
        OKRed = OK,
        OneButton = OK,
        Button1 = OK,
        button1 = OK,
        ButtonOne = OK,
        Button_OK = OK,
        MessageBoxButtonYes = OK,
        First = OK,
        Left = OK,
        LEFT = OK,
        RightButton = OK,
        Cancel = 2,
        No = Cancel,
        CancleButton = Cancel,
        Second = Cancel,
        Button_SUPPORT = Cancel,
        BackupAgain = Cancel,
    }
}
