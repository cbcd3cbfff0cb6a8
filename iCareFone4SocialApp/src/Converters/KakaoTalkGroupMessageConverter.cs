/*
 * Builds the display text for a KakaoTalk chat message. Non-group messages keep their own text,
 * while group invite, leave and join events are built from localized templates filled with user
 * IDs. A value that is not a ChatMessageBase, or an exception while formatting, gives an empty
 * string.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Converters
{
    public class KakaoTalkGroupMessageConverter : MessageTextConverter
    {
        public override string GetMessageText(object value)
        {
            try
            {
                if (!(value is ChatMessageBase))
                {
                    return string.Empty;
                }

                ChatMessageBase message = value as ChatMessageBase;
                // Only a NoGroupMessageBase that is flagged as a group message goes on to the
                // event formatting below.
                if (!(message is NoGroupMessageBase) || !message.IsGroupMessage)
                {
                    return message.MessageText;
                }
                NoGroupMessageBase noGroupMsg = (NoGroupMessageBase)message;
                switch (noGroupMsg.MessageType)
                {
                    case EnumMsgContentType.Kakao_Group_Invited:
                        // NameUserID fills {0} and ToUserID fills {1}. A template whose
                        // placeholders don't fit throws, which ends in the catch below.
                        return string.Format(AppViewHelper.GetAppResourceStr("xx_invited_yy"), noGroupMsg.NameUserID, noGroupMsg.ToUserID);
                    case EnumMsgContentType.Kakao_Group_Left:
                        return string.Format(AppViewHelper.GetAppResourceStr("xxx_has_left_this_chat_room"), noGroupMsg.NameUserID);
                    case EnumMsgContentType.Kakao_Group_Join:
                        return string.Format(AppViewHelper.GetAppResourceStr("xxx_joined_this_chat_room"), noGroupMsg.NameUserID);
                    default:
                        return noGroupMsg.MessageText;
                }
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
