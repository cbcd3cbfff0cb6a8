// Stand-in for the analytics library's GA.Action (not published): the action names of reported events.
namespace GA
{
    public static class Action
    {
        public const string iTunes_start = "iTunes_start";
    }
}
