/*
 * Analytics core-function names whose DescriptionAttribute text is the reported label. Each label
 * matches its member name, so renaming a member does not change the label.
 */
using System.ComponentModel;

namespace ICareFone.ViewModel.Enums
{
    /// <summary>Analytics core-function name; the Description is the reported label.</summary>
    public enum EnumCoreFuncNameType
    {
        [Description("WhatsApp")]
        WhatsApp,
        [Description("WhatsAppBusiness")]
        WhatsAppBusiness,
        [Description("GBWhatsApp")]
        GBWhatsApp,
        [Description("LINE")]
        LINE,
        [Description("Kik")]
        Kik,
        [Description("Viber")]
        Viber,
        [Description("WeChat")]
        WeChat,
        [Description("DataTypeNone")]
        DataTypeNone,
        [Description("ICareFone")]
        ICareFone,
        [Description("Itunes_Backup")]
        Itunes_Backup,
        /// <summary>
        /// NONE and None are separate members whose labels differ only in case, so they are
        /// reported apart.
        /// </summary>
        [Description("NONE")]
        NONE,
        [Description("None")]
        None,
        [Description("SelectAppType")]
        SelectAppType,
        /// <summary>
        /// Unknow, UnknowFunction and Unknown are three distinct labels.
        /// </summary>
        [Description("Unknow")]
        Unknow,
        [Description("UnknowFunction")]
        UnknowFunction,
        [Description("Unknown")]
        Unknown
    }
}
