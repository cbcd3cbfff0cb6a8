namespace ICareFone.ViewModel.Enums
{
    /// <summary>Resource keys of the texts the Google backup view shows.</summary>
    public static class EResourceKeys
    {
        public const string free_up_space = "free_up_space";
        public const string try_again_tag = "try_again_tag";
    }
}
