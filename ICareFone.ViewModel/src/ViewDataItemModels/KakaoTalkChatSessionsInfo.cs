namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// A KakaoTalk chat: its kind (2 the user's own chat, 3 an open chat, 4 and 5 private chats).
    /// </summary>
    public class KakaoTalkChatSessionsInfo : ChatSessionBase
    {
        public int ChatType { get; set; }
    }
}
