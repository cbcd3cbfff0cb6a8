using System.Collections.Generic;
using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// An account found in a backup: its contacts and chats.
    /// </summary>
    public class ChatAccount
    {
        public string Account_name { get; set; }

        /// <summary>
        /// 1-based number shown when the account has no name.
        /// </summary>
        public int Account_Index { get; set; }

        public List<ContactinfoData> Users { get; set; } = new List<ContactinfoData>();

        public List<ChatSessionBase> Sessions { get; set; } = new List<ChatSessionBase>();
    }
}
