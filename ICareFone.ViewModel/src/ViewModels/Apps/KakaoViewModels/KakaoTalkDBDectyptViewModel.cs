using ICareFone.ViewModel.ViewDataModels;
using TS.Foundation.Apps.SocialApps.Local;

namespace ICareFone.ViewModel.ViewModels.Apps.KakaoViewModels
{
    /// <summary>
    /// Opens the KakaoTalk messages of an iOS backup (Load_DirectoryBackup, its progress the
    /// messages done of all) so the backup viewer can read them.
    /// </summary>
    public class KakaoTalkDBDectyptViewModel<T> : ProcessViewModelBase<T>
        where T : ViewDataBase, new()
    {
        private readonly KakaoTalkDecrypter _decrypter = new KakaoTalkDecrypter();

        /// <summary>
        /// index: the account of the backup (the backup holds one).
        /// </summary>
        public void KakaotalkDBMessageDectypt(string backupPath, int index)
        {
            RunInBackground(() => RunStep(EnumOperateType_Transfer.Load_DirectoryBackup, () => _decrypter.DecryptMessages(backupPath, OnVMProgressUpdated)));
        }

        public void KakaotalkDBDectyptStop()
        {
            Stop();
        }
    }
}
