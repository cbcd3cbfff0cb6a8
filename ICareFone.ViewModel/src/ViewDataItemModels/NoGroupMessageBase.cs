namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// A group notice (rename, join, leave …): who did it and to whom.
    /// </summary>
    public class NoGroupMessageBase : ChatMessageBase
    {
        public string text { get; set; }

        public string NameUserID { get; set; }

        public string ToUserID { get; set; }
    }
}
