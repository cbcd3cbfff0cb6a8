/*
 * Turns a chat message into the text shown for it. Values that are not ChatMessageBase give an
 * empty string, and group messages of type NoGroupMessageBase get a localised notice chosen by
 * their MessageType. Every other message keeps its own MessageText. Two candidate lists pick the
 * names that fill each notice, and any exception inside the method gives an empty string instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ICareFone.ViewModel.ViewDataItemModels;
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewModels;
using System.Windows.Controls.Primitives;
using TS.Common.Helper;
using System.Windows;

namespace iCareFone4SocialApp.Converters
{
    /// <summary>
    /// Builds notice text for group system messages. Other messages use their own MessageText.
    /// </summary>
    public class GroupMessageConverter : MessageTextConverter
    {
        public override string GetMessageText(object value)
        {
            try
            {
                if (!(value is ChatMessageBase))
                    return string.Empty;

                ChatMessageBase message = value as ChatMessageBase;
                // Both tests must hold. A NoGroupMessageBase that is not a group message skips the
                // switch and returns its MessageText at the end.
                if (message is NoGroupMessageBase noGroupMsg && message.IsGroupMessage)
                {
                    string fromUserID = noGroupMsg.FromUserID;
                    // The two lists give different priority orders. name prefers the text, while
                    // content prefers the user IDs, and each takes the first value that is not
                    // blank.
                    List<string> apple1List = new List<string>() { noGroupMsg.text, noGroupMsg.NameUserID, noGroupMsg.ToUserID, fromUserID };
                    List<string> apple2List = new List<string>() { noGroupMsg.NameUserID, noGroupMsg.ToUserID, noGroupMsg.text, fromUserID };
                    // For example, if text is blank and NameUserID is "A", both name and content
                    // become "A". If text is "Team", name becomes "Team" while content stays "A".
                    String name = GetFirstText(apple1List);
                    String content = GetFirstText(apple2List);
                    // The content is passed through GetWhatsAppID before use in the add, leave and
                    // remove notices.
                    String newcontent = AnalysisHelper.GetWhatsAppID(content);

                    // Each listed case fills a resource format string. FromUserID is the first
                    // argument in most cases, while Exit uses only the converted content.
                    switch (noGroupMsg.MessageType)
                    {
                        case EnumMsgContentType.RenameGroup:
                            {//1	修改XXX的群名称为%
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_0renamegroup1"), fromUserID, name);
                            }
                        case EnumMsgContentType.GroupIconChange:
                            {
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_xxxchangegroupicon"), fromUserID);
                            }
                        case EnumMsgContentType.Islandmarkdescription:
                            {
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_changegroupdesc"), fromUserID);
                            }
                        case EnumMsgContentType.Membernumber:
                            {//2	XXX通过分享链接加入群聊
                                // The sender is argument 0 and the converted content is argument
                                // 1, so the resource string is expected to use both indexes.
                                return string.Format(AppViewHelper.GetAppResourceStr("_0_Added_1_"), fromUserID, newcontent);
                            }
                        case EnumMsgContentType.Add:
                            {//3	XXX邀请XXX加入群聊
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_xxxadd"), fromUserID);
                            }
                        case EnumMsgContentType.AddYourExternalsShareTheLinkAddToGroup:
                            {//4	你邀请XXX加入群聊
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_addyoutogroup"), fromUserID);
                            }
                        case EnumMsgContentType.Exit:
                            {//5	XXX退出群聊
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_xxxleave"), newcontent);
                            }
                        case EnumMsgContentType.Creatremovemember:
                            {//6	XXX将XXX移出群聊
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_0remove1"), fromUserID, newcontent);
                            }
                        case EnumMsgContentType.Newbuildmultipeopledialogue:
                            {// 7	XXX新建多人会话XXX25
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_xxxcretegroup"), fromUserID, name);
                            }
                        case EnumMsgContentType.CreateGroupBroadcast:
                            {// 8	 你新建了广播  24
                                // This format has no arguments.
                                return string.Format(AppViewHelper.GetAppResourceStr("view_backup_message_youcreatebroadcast"));
                            }
                        // Group message types not listed here fall back to the message's own text.
                        default:
                            return noGroupMsg.MessageText;
                    }

                }
                return message.MessageText;
            }
            catch { }
            // Reached only after an exception above, such as a FormatException when a resource
            // string asks for more arguments than are passed, so the converter shows empty text
            // rather than failing.
            return string.Empty;
        }

        private string GetFirstText(List<string> itemTexts)
        {
            // FirstOrDefault yields null when no entry matches, and the check below turns that
            // into an empty string. Null entries are skipped by the IsNullOrWhiteSpace test, so a
            // list of all nulls or blanks gives "".
            string result = itemTexts.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            if (result == null)
                result = string.Empty;
            return result;
        }
    }
}
