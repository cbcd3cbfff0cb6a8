/*
 * Chooses the XAML data template for each chat message by its flags and content type, then looks
 * the template up by key from the container's resources. The default and group template key, along
 * with the two call template keys, come from virtual properties, so a subclass can substitute its
 * own names without repeating the selection logic. The Line subclass overrides only the default
 * key.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;

namespace iCareFone4SocialApp.Views.Analysis
{
    public class MessageTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        /// <summary>
        /// Defaults to the tip template key; this is the name used for non-chat items, group
        /// messages and any content type the switch does not handle.
        /// </summary>
        public virtual string MessageDataTemplate
        {
            get { return MessageDataTemplateTip; }
        }

        public virtual string MessageDataTemplateTip
        {
            get { return "Message_DataTemplate_Tip"; }
        }

        public virtual string MessageDataTemplateVideoCall
        {
            get { return "Message_DataTemplate_VideoCall"; }
        }

        public virtual string MessageDataTemplateVoiceCall
        {
            get { return "Message_DataTemplate_AudioCall"; }
        }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            try
            {
                // Items that are not ChatMessageBase keep this default name.
                string templateName = MessageDataTemplate;
                if (item is ChatMessageBase)
                {
                    ChatMessageBase model = item as ChatMessageBase;
                    // A group message is given the same default name it already had. The video
                    // choice below can still be replaced by the checks that follow.
                    if (model.IsGroupMessage)
                    {
                        templateName = MessageDataTemplate;
                    }
                    else if (model.IsVideoMessage)
                    {
                        templateName = "Message_DataTemplate_Video";
                    }
                    // Sticker, picture and switch checks run after the group and video checks, so
                    // they take priority. For example, a non-group video message with type Text
                    // ends up with "Message_DataTemplate_Text", and the Video template survives
                    // only when the type reaches the default case, or Tip with non-blank text.
                    if (model.MessageType == EnumMsgContentType.Sticker ||
                        model.MessageType == EnumMsgContentType.Download_Sticker)
                        templateName = "Message_DataTemplate_Sticker";
                    else if (model.IsPicMessage)
                    {
                        templateName = "Message_DataTemplate_Image";
                    }
                    else
                    {
                        switch (model.MessageType)
                        {
                            case EnumMsgContentType.Text:
                                templateName = "Message_DataTemplate_Text";
                                break;
                            case EnumMsgContentType.Voice:
                                templateName = "Message_DataTemplate_Audio";
                                break;
                            case EnumMsgContentType.Contact:
                                templateName = "Message_DataTemplate_PersonCard";
                                break;
                            case EnumMsgContentType.File:
                                templateName = "Message_DataTemplate_File";
                                break;
                            case EnumMsgContentType.Tip:
                                // A Tip message with blank text is shown as a send-time marker;
                                // otherwise the name chosen earlier is kept.
                                if (string.IsNullOrWhiteSpace(model.MessageText))
                                    templateName = "Message_DataTemplate_SendTime";
                                break;
                            case EnumMsgContentType.Location:
                                templateName = "Message_DataTemplate_Location";
                                break;
                            case EnumMsgContentType.RedEnvelopes:
                                templateName = "Message_DataTemplate_RedEnvelopes";
                                break;
                            case EnumMsgContentType.Transfer:
                                templateName = "Message_DataTemplate_TransAccount";
                                break;
                            case EnumMsgContentType.VideoChat:
                                // When CONST.IsLINETransferApp is set, call messages use the
                                // StartOrEnd variants; otherwise the overridable call template
                                // names are used.
                                templateName = CONST.IsLINETransferApp ? "Message_DataTemplate_VideoCall_StartOrEnd" : MessageDataTemplateVideoCall;
                                break;
                            case EnumMsgContentType.AudioChat:
                                templateName = CONST.IsLINETransferApp ? "Message_DataTemplate_AudioCall_StartOrEnd" : MessageDataTemplateVoiceCall;
                                break;
                            case EnumMsgContentType.LandingPageMessage:
                                templateName = "Message_DataTemplate_Link";
                                break;
                            default:
                                break;
                        }
                    }
                }
                // If the container is not a FrameworkElement, the cast yields null and the call
                // throws; a missing resource key also throws. Both cases are caught below and give
                // null.
                return (System.Windows.DataTemplate)(container as System.Windows.FrameworkElement).FindResource(templateName);
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Swaps in its own default template name, which affects non-chat items, group messages and
    /// unhandled types. All other template names come from the base class.
    /// </summary>
    public class LineMessageTemplateSelector : MessageTemplateSelector
    {
        public override string MessageDataTemplate
        {
            get { return "Line_Message_DataTemplate_Tip"; }
        }
    }
}
