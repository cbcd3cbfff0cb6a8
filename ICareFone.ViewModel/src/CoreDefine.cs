namespace ICareFone.ViewModel
{
    /// <summary>Result code of a core call.</summary>
    public static class CoreDefine
    {
        public const int Result_OK = 0;
    }
}
