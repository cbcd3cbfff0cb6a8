namespace ICareFone.ViewModel.IViewModel
{
    /// <summary>
    /// A run that restores a backup to an iOS device.
    /// </summary>
    public interface IRestoreViewModel<T>
    {
        T ViewData { get; }

        void RestoreToIOS();
    }
}
