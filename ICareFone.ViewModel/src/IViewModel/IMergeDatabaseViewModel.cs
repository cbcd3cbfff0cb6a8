namespace ICareFone.ViewModel.IViewModel
{
    /// <summary>
    /// A run that merges the source chats into the target app's database.
    /// </summary>
    public interface IMergeDatabaseViewModel<T>
    {
        void StartMergeDatabase();

        /// <summary>
        /// Checks that the phone number owns the app account on the device; returns a result code.
        /// </summary>
        int MatchAccount(string deviceId, string phoneNumber);
    }
}
