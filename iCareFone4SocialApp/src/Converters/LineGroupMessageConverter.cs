/*
 * Turns group system events into localized sentences. For a NoGroupMessageBase that is a group
 * message, the message type selects a resource pattern, filled with the acting user (NameUserID)
 * and, where the event has one, the affected user (ToUserID). Other chat messages and unlisted
 * event types fall back to their own MessageText. Anything that is not a ChatMessageBase, or any
 * exception, gives an empty string.
 */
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
    public class LineGroupMessageConverter : MessageTextConverter
    {
        public override string GetMessageText(object value)
        {
            try
            {
                if (!(value is ChatMessageBase))
                    return string.Empty;

                ChatMessageBase message = value as ChatMessageBase;
                // Both tests are needed: the switch reads MessageType through the
                // NoGroupMessageBase view, and only messages flagged as group messages get event
                // wording. A NoGroupMessageBase outside a group returns its raw MessageText below.
                if (message is NoGroupMessageBase noGroupMsg && message.IsGroupMessage)
                {

                    switch (noGroupMsg.MessageType)
                    {
                        //content: «送りました邀请了xxx加入聊天室push-text «assume-text» opt_type=51
                        case EnumMsgContentType.AddToGroup://邀请加入群
                            // The arguments are passed in the order NameUserID, then ToUserID, so
                            // each resource pattern has the actor in {0} and the target in {1}.
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_Invited_0_to_join_the_group_please_wait_patient"), noGroupMsg.NameUserID, noGroupMsg.ToUserID);
                        //content: «xxx»修改聊天室名称为 1Friend:群组名称修改成功
                        //xxx修改群名称
                        case EnumMsgContentType.GroupRenamed://修改群名
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_changed_the_group_s_name_to__1__"), noGroupMsg.NameUserID, noGroupMsg.ToUserID);

                        //content: «送りました把「xxx」移出了聊天室push-text «assume-text» opt_type=53
                        case EnumMsgContentType.Remove:
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_removed_1_from_the_group_"), noGroupMsg.NameUserID, noGroupMsg.ToUserID);

                        //content: «xxx»撤回了一条消息
                        //xxx&你 撤销消息
                        case EnumMsgContentType.WithdrawTheMessage:
                            // A withdrawal by the user themself uses the You form with no
                            // arguments; anyone else's uses the form naming NameUserID.
                            return noGroupMsg.IsFromMe ? string.Format(AppViewHelper.GetAppResourceStr("You_unsent_a_message_")) : string.Format(AppViewHelper.GetAppResourceStr("_0_unsent_a_message_"), noGroupMsg.NameUserID);

                        //content: «xxx»离开了聊天室
                        //xxx离开了群聊。
                        case EnumMsgContentType.GroupExit:
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_left_the_group_"), noGroupMsg.NameUserID);

                        //content: «送りました将「xxx」离开了聊天室
                        //里面有？？内容。没有抓到包.直接翻译为push-text。
                        case EnumMsgContentType.GroupUnknown_01://无法翻译内容
                            // This event type maps to a fixed sentence with no user names.
                            return AppViewHelper.GetAppResourceStr("Group_settings_have_changed_New_members_to_this_gr");

                        // xxx已关闭通过链接或二维码加入
                        case EnumMsgContentType.GroupUnknown_02:
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_disabled_joining_via_link_or_QR_code_"), noGroupMsg.NameUserID);

                        //xxx已开启通过链接或二维码加入
                        case EnumMsgContentType.GroupUnknown_03:
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_allowed_joining_via_link_or_QR_code_"), noGroupMsg.NameUserID);

                        //push-message xxx通过分享的链接加入群聊
                        case EnumMsgContentType.Membernumber:
                            // Membership additions use the added-to-group wording with the actor
                            // and the added user.
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_added_1_to_the_group_"), noGroupMsg.NameUserID, noGroupMsg.ToUserID);

                        //撤销了邀请  _2_has_cancelled_the_invitation_to_0_to_join_the_g
                        case EnumMsgContentType.InviteRevoked:
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_has_cancelled_the_invitation_to_0_to_join_the_g"), noGroupMsg.NameUserID, noGroupMsg.ToUserID);

                        //已加入聊天室
                        case EnumMsgContentType.GroupJoint:
                            return string.Format(AppViewHelper.GetAppResourceStr("_0_has_joined_the_group"), noGroupMsg.NameUserID);

                        default:
                            // Unlisted group event types show the stored message text as it is.
                            return noGroupMsg.MessageText;
                    }
                }
                return message.MessageText;
            }
            catch { }
            // Reached after a swallowed exception, such as a format pattern whose placeholders
            // outnumber the arguments given.
            return string.Empty;
        }

        private string GetFirstText(List<string> itemTexts)
        {
            string result = itemTexts.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            if (result == null)
                result = string.Empty;
            return result;
        }
    }
}
