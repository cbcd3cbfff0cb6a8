// Stand-in for the maker's TS.ControlLib.Enums.EnumMessageImage (not published): the icon a
// TSMessageBox shows (the callers use these names).
namespace TS.ControlLib.Enums
{
    public enum EnumMessageImage
    {
        PlainText,
        Alert,
        Correct,
        Error,
        Failure,
        Help,
        INFO,
        Info,
        Information,
        Notice_Erro,
        Question,
        Right,
        Small,
        Warn,
        Warning,
        warning,
        WIN8_WARNING,
    }
}
