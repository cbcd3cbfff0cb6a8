// Stand-in for the maker's TS.Service.IConnentionChangedProcessor (not published): told when the
// repair device connects or disconnects.
namespace TS.Service
{
    public interface IConnentionChangedProcessor
    {
        void OnConnected();
        void OnDisconnected();
    }
}
