namespace ICareFone.ViewModel.IViewModel
{
    /// <summary>
    /// A run with a step that the view starts: Converts the read data into the target app's form.
    /// </summary>
    public interface INeedConvertViewModel<T>
    {
        void StartConvertData();
    }
}
