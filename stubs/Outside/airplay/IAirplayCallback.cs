// Stand-in for the native AirPlay receiver's AirPlay (HTTP) channel callback interface (C++, no
// source). The stand-in receiver runs screen mirroring only, so it keeps this callback and never
// calls it.
namespace airplay
{
    public interface IAirplayCallback
    {
        bool TSAirplayConnectStart();
        bool TSAirplayConnectProcess();
        void TSAirplayConnectStop();
    }
}
