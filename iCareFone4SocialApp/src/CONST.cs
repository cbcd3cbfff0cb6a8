/*
 * Holds process-wide product names and constants used for the single-instance mutex name, logging,
 * registry paths and directory naming. Field initializers run first. The static constructor then
 * overwrites the company and product names from the entry assembly's attributes, so the initial
 * values only apply when those attributes are missing or unreadable.
 */
using System;
using System.Reflection;
using TS.Common.Helper;

namespace iCareFone4SocialApp
{
    public class CONST
    {
        public const string PRODUCTSITE = "Net";
        /// <summary>
        /// Also the mutex name checked in AppBase.OnStartup, so SetProductRegistryKey affects that
        /// check only if called before it.
        /// </summary>
        public static string ProductRegistryKey { get; set; } = "Peldabex iCareFone for WhatsApp Transfer";

        public static string PRODUCTNAME { get; private set; } = "iCareFone Transfer";
        public static string PRODUCTNAMEKEY;
        public static string COMPANYNAME { get; private set; } = "Peldabex";
        public static string OldAppName = "iCareFone for Whatsapp Transfer";

        public const string CurrentVersionKEY = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";

        public const string ITUNES = "iTunes";

        public const string OTHERPRODUCT = "Other";

        public const string GOOGLEACCOUNT = "GOOGLEACCOUNT";
        public const string APPLEIDACCOUNT = "APPLEIDACCOUNT";


        public static bool IsLINETransferApp { get; set; } = false;

        public static bool IsFenreNixTransferApp { get; set; } = false;

        public static bool IsNiuXueZhangTransferApp { get; set; } = false;

        /// <summary>
        /// Evaluated once during type initialization, before the static constructor body runs.
        /// </summary>
        public static bool? IsBackupListEncrypt { get; set; } = Helpers.AppViewHelper.GetBackupListEncryptState();
        static CONST()
        {
            // Built before the attribute loop, so it keeps the default product name even when
            // AssemblyProductAttribute later changes PRODUCTNAME.
            PRODUCTNAMEKEY = @"SoftWare\Peldabex\" + PRODUCTNAME;
            foreach (var a in Assembly.GetEntryAssembly().CustomAttributes)
            {
                // A failure reading one attribute is logged and the loop continues with the next.
                try
                {
                    if (a.AttributeType == typeof(AssemblyCompanyAttribute))
                    {
                        COMPANYNAME = a.ConstructorArguments[0].Value.ToString();
                    }
                    else if (a.AttributeType == typeof(AssemblyProductAttribute))
                    {
                        PRODUCTNAME = a.ConstructorArguments[0].Value.ToString();
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.WriteExceptionLog("CONST Static", ex);
                }
            }
        }


        /// <summary>
        /// Null, empty or whitespace input is ignored and the current key stays.
        /// </summary>
        public static void SetProductRegistryKey(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return;
            ProductRegistryKey = str;
        }
        /// <summary>
        /// Blank input is ignored. PRODUCTNAMEKEY is not rebuilt, so it keeps the name it was built
        /// from.
        /// </summary>
        public static void SetPRODUCTNAME(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return;
            PRODUCTNAME = str;
        }
    }
}
