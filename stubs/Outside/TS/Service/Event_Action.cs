// Stand-in for the maker's analytics event actions TS.Service.Event_Action (not published).
namespace TS.Service
{
    public enum Event_Action
    {
        Register_Btn_Regist,
    }
}
