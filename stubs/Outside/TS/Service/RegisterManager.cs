// Stand-in for the maker's register manager and licence server (not published): keeps the entered
// email and code; the licence server always refuses, so the state never becomes Valid.
using System.Threading.Tasks;
using TS.Framework.Core;

namespace TS.Service
{
    public class RegisterManager
    {
        private readonly EventAggregator _Events;
        private string _Email;
        private string _Code;
        private CheckRegisterInfoState _State = CheckRegisterInfoState.NotInCache;

        public RegisterManager(EventAggregator events)
        {
            _Events = events;
        }

        public bool IsRegsitered()
        {
            return _State == CheckRegisterInfoState.Valid;
        }

        /// <summary>
        /// Stores the entry; false when either part is empty.
        /// </summary>
        public bool Register(string email, string code)
        {
            _Email = email;
            _Code = code;
            return !string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(code);
        }

        /// <summary>
        /// Asks the licence server, which refuses every code, and publishes its answer from a worker
        /// thread.
        /// </summary>
        public void CheckRegisterInfoValid(bool online)
        {
            _State = string.IsNullOrEmpty(_Code) ? CheckRegisterInfoState.NotInCache : CheckRegisterInfoState.InValidKey;
            var message = new CheckRegisterValidMessage { State = _State };
            Task.Run(() => _Events.Publish(message));
        }

        public void RemoveRegisterInfo()
        {
            _Email = null;
            _Code = null;
            _State = CheckRegisterInfoState.NotInCache;
        }
    }
}
