// Stand-in for the maker's TS.Common.FlashBack.IGAManager (not published): where the flash-back collector
// reports an abnormal exit.
namespace TS.Common.FlashBack
{
    public interface IGAManager
    {
        void AsynSendGAReport(string category, string action, string label);
    }
}
