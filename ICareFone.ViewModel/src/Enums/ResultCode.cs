namespace ICareFone.ViewModel.Enums
{
    /// <summary>Result codes of a view-model run (0 = success), compared with the int codes the managers return.</summary>
    public static class ResultCode
    {
        public const int Success = 0;
        public const int Succeed = 0;
        public const int ProcessedPartially = 1;
        public const int EverythingFailed = 2;
        public const int InterruptedManually = 3;
        public const int UnknownException = 4;
    }
}
