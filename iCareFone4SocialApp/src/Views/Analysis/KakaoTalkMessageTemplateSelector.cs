/*
 * Specialises the shared message template selector for KakaoTalk by giving the resource keys of
 * its own tip, video call and voice call templates. It overrides only these three keys and adds no
 * selection logic of its own.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using System.Windows;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Analysis
{
    public class KakaoTalkMessageTemplateSelector : MessageTemplateSelector
    {
        public override string MessageDataTemplateTip
        {
            get
            {
                return "KakaoTalk_Message_DataTemplate_Tip";
            }
        }
        public override string MessageDataTemplateVideoCall
        {
            get
            {
                return "Message_DataTemplate_KakaoVideoCall";
            }
        }
        public override string MessageDataTemplateVoiceCall
        {
            get
            {
                return "Message_DataTemplate_KakaoAudioCall";
            }
        }
    }
}
