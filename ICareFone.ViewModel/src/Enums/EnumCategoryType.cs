/*
 * Analytics categories whose DescriptionAttribute text is the reported label. Each label equals
 * its member name, but it is read from the attribute, so renaming a member leaves its reported
 * label unchanged.
 */
using System.ComponentModel;

namespace ICareFone.ViewModel.Enums
{
    /// <summary>Analytics category; the Description is the reported label.</summary>
    public enum EnumCategoryType
    {
        /// <summary>
        /// Back_Up and Backup are separate members with separate labels, so reports keep them
        /// apart.
        /// </summary>
        [Description("Back_Up")]
        Back_Up,
        [Description("Backup")]
        Backup,
        [Description("BackupAndTransfer")]
        BackupAndTransfer,
        [Description("Buy")]
        Buy,
        [Description("ClickFunction")]
        ClickFunction,
        [Description("CoreFunction")]
        CoreFunction,
        [Description("Installed")]
        Installed,
        [Description("Link")]
        Link,
        [Description("Operate")]
        Operate,
        [Description("PayScreen")]
        PayScreen,
        [Description("Premium")]
        Premium,
        [Description("PremiumPopup")]
        PremiumPopup,
        [Description("Premium_Exporting_Shown")]
        Premium_Exporting_Shown,
        /// <summary>
        /// REG and Register are also separate categories with their own labels.
        /// </summary>
        [Description("REG")]
        REG,
        [Description("Register")]
        Register,
        [Description("RegisterSuccess")]
        RegisterSuccess,
        [Description("Restore")]
        Restore,
        [Description("Transfer")]
        Transfer,
        /// <summary>
        /// Labels are free text, not only words, so code-style labels like this one are reported
        /// exactly as written.
        /// </summary>
        [Description("UE49003")]
        UE49003,
        [Description("enter_2")]
        enter_2,
        [Description("fun008")]
        fun008,
        [Description("process_1")]
        process_1
    }
}
