// Stand-in for the maker's TS.ControlLib.ViewData.Model.DialogModel (not published): what a message
// dialog shows.
using System.Windows;
using TS.ControlLib.Enums;

namespace TS.ControlLib.ViewData.Model
{
    /// <summary>
    /// Settable properties, without change notification, for a dialog's texts, icon, content and
    /// button visibilities.
    /// </summary>
    public class DialogModel
    {
        public string Title { get; set; }
        public string DescriptionMain { get; set; }
        public string DescriptionDetail { get; set; }
        public string HyperlinkTips { get; set; }
        public string HyperlinkRichText { get; set; }
        public string HyperlinkAddress { get; set; }
        public string YesContent { get; set; }
        public string NoContent { get; set; }
        public string CancelContent { get; set; }
        public EnumMessageImage MessageIcon { get; set; }
        public object ControlContent { get; set; }
        public Visibility BtnYesVisibility { get; set; }
        public Visibility BtnNoVisibility { get; set; }
        public Visibility BtnCancelVisibility { get; set; }
    }
}
