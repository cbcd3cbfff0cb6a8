// Stand-in for the maker's analytics page actions TS.Service.Page_Action (not published).
namespace TS.Service
{
    public enum Page_Action
    {
        Register_Start,
    }
}
