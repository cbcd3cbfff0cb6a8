namespace ICareFone.ViewModel.IViewModel
{
    /// <summary>
    /// A run with a step that the view starts: Pushes the prepared files to the target device.
    /// </summary>
    public interface IPushFileViewModel<T>
    {
        void PushFiles();
    }
}
