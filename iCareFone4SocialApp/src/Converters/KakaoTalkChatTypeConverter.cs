/*
 * Turns a KakaoTalk chat session into either a visibility or an icon, depending on the binding's
 * target type, so one converter can drive both whether a chat-type badge shows and which image it
 * shows. Chat types 2 to 5 are visible and get one of three drawings, with 4 and 5 sharing one.
 * Any other type, or a value that is not a session, gives Collapsed or an empty drawing.
 * ConvertBack is not supported.
 */
using ICareFone.ViewModel.ViewDataItemModels;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace iCareFone4SocialApp.Converters
{
    /// <summary>
    /// KakaoTalkChatType转换类
    /// </summary>
    public class KakaoTalkChatTypeConverter : IValueConverter
    {
        /// <summary>
        /// The drawings are read from application resources once, when the converter is
        /// constructed, so AppBase.Current must already hold these keys by then.
        /// </summary>
        private DrawingImage DrawingImage_MeChat = (DrawingImage)AppBase.Current.Resources["DrawingImage_MeChat"];
        private DrawingImage DrawingImage_OpenChat = (DrawingImage)AppBase.Current.Resources["DrawingImage_OpenChat"];
        private DrawingImage DrawingImage_PrivateChat = (DrawingImage)AppBase.Current.Resources["DrawingImage_PrivateChat"];
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is KakaoTalkChatSessionsInfo chatInfo)
            {
                // Any target type other than Visibility is treated as a request for the icon.
                if (targetType.Equals(typeof(Visibility)))
                {
                    return GetVisibility(chatInfo.ChatType);
                }
                else
                {
                    return GetIconResource(chatInfo.ChatType);
                }
            }
            if (targetType.Equals(typeof(Visibility)))
            {
                return Visibility.Collapsed;
            }
            else
            {
                return new DrawingImage();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private Visibility GetVisibility(int chatType)
        {
            // Keep these cases in step with GetIconResource, so that every visible badge has an
            // icon.
            switch (chatType)
            {
                case 2:
                case 3:
                case 4:
                case 5:
                    return Visibility.Visible;
                default:
                    return Visibility.Collapsed;
            }
        }

        private DrawingImage GetIconResource(int chatType)
        {
            switch (chatType)
            {
                case 2:
                    return DrawingImage_MeChat;
                case 3:
                    return DrawingImage_OpenChat;
                case 4:
                case 5:
                    return DrawingImage_PrivateChat;
                default:
                    return new DrawingImage();
            }
        }
    }
}
