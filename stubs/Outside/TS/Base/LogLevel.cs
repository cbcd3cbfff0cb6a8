// Stand-in for the maker's TS.Base.LogLevel (not published): the level of a log line.
namespace TS.Base
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }
}
