using System;
using System.Collections.Generic;
using System.Linq;

namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// One chat of an analysed account with its messages.
    /// </summary>
    public class ChatSessionBase
    {
        public string DisplayName { get; set; }

        public string HeadImage { get; set; }

        public bool IsGroup { get; set; }

        public string GroupMemberList { get; set; }

        public List<string> MemberInfos { get; set; } = new List<string>();

        /// <summary>
        /// The message JSON files the chat was read from.
        /// </summary>
        public List<string> Msg_file_list { get; set; } = new List<string>();

        public List<ChatMessageBase> Messages { get; set; } = new List<ChatMessageBase>();

        public ChatMessageBase LastMessage
        {
            get { return Messages == null ? null : Messages.OrderBy(m => m.SendTime).LastOrDefault(); }
        }

        /// <summary>
        /// True when every message is selected, false when none is, null otherwise; setting true
        /// or false selects or clears all.
        /// </summary>
        public bool? IsAllSelected
        {
            get
            {
                if (Messages == null || Messages.Count == 0)
                {
                    return false;
                }
                int selected = Messages.Count(m => m.IsSelected);
                return selected == 0 ? false : selected == Messages.Count ? true : (bool?)null;
            }
            set
            {
                if (value.HasValue && Messages != null)
                {
                    Messages.ForEach(m => m.IsSelected = value.Value);
                }
            }
        }

        /// <summary>
        /// Whether the chat's name or one of its messages holds the search text.
        /// </summary>
        public bool IsContains(string searchText)
        {
            if (DisplayName != null && DisplayName.IndexOf(searchText ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return Messages != null && Messages.Any(m => m.IsContains(searchText));
        }
    }
}
