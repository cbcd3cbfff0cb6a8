/*
 * Produces the short preview text for a chat's last message. Failed, video, picture, audio,
 * document, gift, transfer, call and contact-card messages each get a fixed localized label, and
 * any other type uses the text that a shared GroupMessageConverter gives for the message.
 * Non-messages, blank text and exceptions give an empty string, which the base class still passes
 * through highlighting when its own flag is on.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using iCareFone4SocialApp.Helpers;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class LastMessageTextConverter : MessageTextConverter
    {
        /// <summary>
        /// One instance is kept for each converter and reused for every message.
        /// </summary>
        GroupMessageConverter groupMessageCVT = new GroupMessageConverter();
        public override string GetMessageText(object value)
        {
            try
            {           
                // The flag is set before each use, so the inner converter runs with highlighting
                // off.
                groupMessageCVT.IsUseHighLightConverter = false;

                if (value is ChatMessageBase message)
                {
                    // This check comes first, so a failed send shows the not-delivered label
                    // whatever its content type. The video and picture flags are in turn checked
                    // before MessageType.
                    if (message.IsSendFail)
                    {
                        return AppViewHelper.GetAppResourceStr("ListView_Messages_NotDelivered");
                    }
                    else if (message.IsVideoMessage)
                        return AppViewHelper.GetAppResourceStr("ListView_Messages_Video");
                    else if (message.IsPicMessage)
                        return AppViewHelper.GetAppResourceStr("ListView_Messages_Image");

                    switch (message.MessageType)
                    {
                        case EnumMsgContentType.Audio:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_Audio");
                        case EnumMsgContentType.Document:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_Attachment");
                        case EnumMsgContentType.Gift:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_RedPacket");
                        case EnumMsgContentType.Transfer:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_Transfer");
                        case EnumMsgContentType.VideoCall:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_VideoCall");
                        case EnumMsgContentType.VoiceCall:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_VoiceCall");
                        case EnumMsgContentType.Contacts:
                            return AppViewHelper.GetAppResourceStr("ListView_Messages_ContactCard");
                        default:
                            // Reached only for types without a fixed label. A blank result breaks
                            // out of the switch and ends as an empty string.
                            string str = groupMessageCVT.GetMessageText(message);
                            if (!string.IsNullOrWhiteSpace(str))
                                return str;
                            break;
                    }
                }
            }
            catch { }
            return string.Empty;
        }
    }
}
