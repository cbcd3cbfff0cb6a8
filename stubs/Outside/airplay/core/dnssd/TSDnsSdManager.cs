// Stand-in for the native AirPlay receiver's airplay::core::dnssd::TSDnsSdManager (C++, no source):
// reaches the DNS-SD (Bonjour) system service that advertising needs. ServiceRunning is that
// service's state on this machine; set it false to stand for a machine without it.
namespace airplay.core.dnssd
{
    public struct TSDnsSdManager
    {
        public static bool ServiceRunning = true;

        public bool IsServiceRunning()
        {
            return ServiceRunning;
        }
    }
}
