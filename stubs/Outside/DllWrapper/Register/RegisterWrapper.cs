// Stand-in for DllWrapper.Register.RegisterWrapper, the managed face of the maker's native licence
// library RegisterAndLog.dll and its licence server (not published). It keeps its own state (the
// stored licence and the devices used with it) and answers from it. Its licence server refuses every
// code, so Register never stores a licence: the stand-in stays unregistered.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DllWrapper.Register
{
    public class RegisterWrapper
    {
        private string email = string.Empty;
        private string code = string.Empty;
        private long expiresTime;
        private LicenceInfo licence;
        private WebPage startPage = WebPage.none;
        private readonly List<string> devices = new List<string>();

        public event CheckRegisterValidEventHandler CheckRegisterValidEvent;

        public bool IsRegsitered()
        {
            return licence != null;
        }

        public bool Register(string email, string code)
        {
            // The licence server refuses the code: nothing is stored.
            return false;
        }

        public void CheckRegisterInfoValid(bool isShowUI)
        {
            // Answered later on a worker thread, as the native check asks its server first.
            var state = licence == null ? RegisterResult.NoRecordOnSearch : RegisterResult.CodeNotInServer;
            Task.Run(() => CheckRegisterValidEvent?.Invoke(this, state));
        }

        public void RemoveRegisterInfo()
        {
            email = code = string.Empty;
            expiresTime = 0;
            licence = null;
        }

        public string GetRegEmail()
        {
            return email;
        }

        public string GetRegCode()
        {
            return code;
        }

        public long GetExpiresTime()
        {
            return expiresTime;
        }

        public LicenceInfo GetLicenceInfo()
        {
            // Without a licence no new device is allowed (a limit of 0 would mean unlimited).
            return licence ?? new LicenceInfo { Key = string.Empty, DeviceLimit = -1 };
        }

        public int GetUsedDeviceCount()
        {
            return devices.Count;
        }

        public bool ExistDeviceID(string deviceId)
        {
            return devices.Contains(deviceId);
        }

        public void AddDeviceID(string deviceId)
        {
            devices.Add(deviceId);
        }

        public WebPage CheckWebPageUrlOnStart()
        {
            return startPage;
        }
    }
}
