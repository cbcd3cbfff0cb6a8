/*
 * Builds and sends usage-report events through WeblogWrapper, tagged with the process ID, a
 * dimension string and the registered user's email. GAHelper holds a catalogue of GABuryPoint
 * descriptors, each an ID, category, action and replace flag. Before sending, it rewrites a
 * point's category and action to match the app, transfer type and function that SocialAppsHelper
 * currently reports. SetGAPara builds the dimension strings from version, registration, OS,
 * language, region and first-start data, and InitializeCoreUserState must run before it or the
 * user-type and first-start dimensions stay Unknown. Reports sent before SetGAPara carry empty
 * dimensions, and Exit stops the reporting thread.
 */
using DllWrapper.Weblog;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using UpdateCom;
using TS.Common.Helper;
using ICareFone.ViewModel.Helpers;
using System.Windows;
using DllWrapper.Weblog;
using System.Threading;
using log4net;
using TSMonitorCLR;
using CommonRegister.Helpers;
using TSCommon;

namespace iCareFone4SocialApp.Helpers
{
    /// <summary>
    /// Static-only helper whose fields are shared process-wide, so every report uses whatever
    /// dimensions and app state were last set. Every public reporting method catches and logs its
    /// own exceptions instead of rethrowing them.
    /// </summary>
    public class GAHelper
    {
        /// <summary>
        /// Identifier passed as the first argument to MonitorHelper.StartMonitorExe. It is replaced
        /// in the static constructor for the LINE build. The field initializer runs before the
        /// constructor body, so that assignment wins.
        /// </summary>
        private static readonly string OPID = "UA-XXXXXXXXX-7";
        /// <summary>
        /// Product name handed to the monitor process together with OPID. It is switched together
        /// with OPID for the LINE build.
        /// </summary>
        private static readonly string PRODUCTName = "iCareFone Transfer";
        /// <summary>
        /// Empty until SetGAPara runs, after which it holds AppBase.GetVersion() as text and feeds
        /// cd1 of both dimension strings.
        /// </summary>
        private static string ProductVersion = "";
        /// <summary>
        /// Short dimension string with three parameters, attached to ReportGA, SyncReportGA and the
        /// monitor start. It stays empty until SetGAPara succeeds, so earlier reports carry no
        /// dimensions.
        /// </summary>
        private static string Dimension = "";
        /// <summary>
        /// Extended dimension string with eight parameters, used only by CoreFuncReportAsyn. It is
        /// computed once in SetGAPara, so cd7 and cd8 reflect the state at that moment until
        /// SetGAPara is called again.
        /// </summary>
        private static string NewDimension = "";
        /// <summary>
        /// Config key under which the first-start time is stored as a UTC round-trip ("o") string.
        /// Its presence is what separates a first run from later runs.
        /// </summary>
        private const string CoreFirstStartConfigKey = "GAFirstStartUtc";
        /// <summary>
        /// Three states: null means unknown, true means this run created the first-start key, and
        /// false means a valid earlier value was read. GetCoreFirstStart maps them to Unknown,
        /// First and NoFirst.
        /// </summary>
        private static bool? _isFirstStartThisRun;
        /// <summary>
        /// First-start time in UTC, or null when it could not be written, read or validated.
        /// GetCoreUserType measures its age against 24 hours.
        /// </summary>
        private static DateTime? _coreFirstStartUtc;
        private static CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Runs once before any static member is used, after all field initializers. That lets it
        /// overwrite the readonly OPID and PRODUCTName for the LINE build.
        /// </summary>
        static GAHelper()
        {
            if (CONST.IsLINETransferApp)
            {
                OPID = "UA-XXXXXXXXX-8";
                PRODUCTName = "iCareFone for LINE";
            }
        }

        /// <summary>
        /// log4net名
        /// </summary>
        static readonly log4net.ILog GAlog = log4net.LogManager.GetLogger("GA");

        /// <summary>
        /// Each GABuryPoint pairs a category with an action. IsReplace defaults to true, so
        /// ReportGA(GABuryPoint) rewrites the action for the current app unless a point sets it to
        /// false, as BP1090011 and BP109013 do.
        /// </summary>
        public static GABuryPoint BP100001 = new GABuryPoint { ID = "BP100001", Category = "CrashRate", Action = "Start" };
        public static GABuryPoint BP100002 = new GABuryPoint { ID = "BP100002", Category = "CrashRate", Action = "Close" };
        /// <summary>
        /// PC-category points carry no WhatsApp tokens, so the app-name rewrite leaves their
        /// actions as written.
        /// </summary>
        public static GABuryPoint BP100003 = new GABuryPoint { ID = "BP100003", Category = "PC", Action = "System_Version" };
        public static GABuryPoint BP100004 = new GABuryPoint { ID = "BP100004", Category = "PC", Action = "iTunes_Origin" };
        public static GABuryPoint BP100005 = new GABuryPoint { ID = "BP100005", Category = "PC", Action = "iTunes_Version" };
        public static GABuryPoint BP100006 = new GABuryPoint { ID = "BP100006", Category = "PC", Action = "iTunes_PackageVersion" };
        public static GABuryPoint BP100007 = new GABuryPoint { ID = "BP100007", Category = "PC", Action = "iTunes_Download" };
        public static GABuryPoint BP100008 = new GABuryPoint { ID = "BP100008", Category = "PC", Action = "iTunes_DownloadResult" };
        public static GABuryPoint BP100009 = new GABuryPoint { ID = "BP100009", Category = "PC", Action = "iTunesDownloadTime" };
        public static GABuryPoint BP100010 = new GABuryPoint { ID = "BP100010", Category = "PC", Action = "iTunes_Install" };
        public static GABuryPoint BP100011 = new GABuryPoint { ID = "BP100011", Category = "PC", Action = "iTunes_InstallResult" };
        public static GABuryPoint BP100012 = new GABuryPoint { ID = "BP100012", Category = "PC", Action = "language" };
        public static GABuryPoint BP100013 = new GABuryPoint { ID = "BP100012", Category = "PC", Action = "TotalPhysicalMemory" };
        /// <summary>
        /// Device and connection points use fixed categories that GetCategory passes through
        /// unchanged.
        /// </summary>
        public static GABuryPoint BP101001 = new GABuryPoint { ID = "BP101001", Category = "Device", Action = "Device_iOSType" };
        public static GABuryPoint BP101002 = new GABuryPoint { ID = "BP101002", Category = "Device", Action = "Device_iOSModel" };
        public static GABuryPoint BP101003 = new GABuryPoint { ID = "BP101003", Category = "Device", Action = "Device_iOSVersion" };
        public static GABuryPoint BP101004 = new GABuryPoint { ID = "BP101004", Category = "Device", Action = "Device_PID_VID" };
        public static GABuryPoint BP101005 = new GABuryPoint { ID = "BP101005", Category = "Device", Action = "Device_AndroidBrand" };
        public static GABuryPoint BP101006 = new GABuryPoint { ID = "BP101006", Category = "Device", Action = "Device_AndroidModel" };
        public static GABuryPoint BP101007 = new GABuryPoint { ID = "BP101007", Category = "Device", Action = "Device_AndroidVersion" };
        public static GABuryPoint BP102001 = new GABuryPoint { ID = "BP102001", Category = "Connect", Action = "Connect_initAdb" };
        /// <summary>
        /// Points for which app the user picked; their actions contain no "WA" or "WhatsApp" token
        /// to rewrite.
        /// </summary>
        public static GABuryPoint BP103001 = new GABuryPoint { ID = "BP103001", Category = "AppChoose", Action = "ChooseWhatsApp" };
        public static GABuryPoint BP103002 = new GABuryPoint { ID = "BP103002", Category = "AppChoose", Action = "ChooseLINE" };
        public static GABuryPoint BP103003 = new GABuryPoint { ID = "BP103003", Category = "AppChoose", Action = "ChooseViber" };
        public static GABuryPoint BP103004 = new GABuryPoint { ID = "BP103004", Category = "AppChoose", Action = "ChooseKik" };
        public static GABuryPoint BP103005 = new GABuryPoint { ID = "BP103005", Category = "AppChoose", Action = "ChooseWeChat" };
        /// <summary>
        /// Points in the WhatsAppTransfer category have that category replaced by GetCategory with
        /// Restore, Backup, Merge or GetAppName() + "Transfer", depending on the current function
        /// and transfer type.
        /// </summary>
        public static GABuryPoint BP104001 = new GABuryPoint { ID = "BP104001", Category = "WhatsAppTransfer", Action = "WATransfer_Click" };
        public static GABuryPoint BP104002 = new GABuryPoint { ID = "BP104002", Category = "WhatsAppTransfer", Action = "WATransfer_BuyTips" };
        public static GABuryPoint BP104003 = new GABuryPoint { ID = "BP104003", Category = "WhatsAppTransfer", Action = "WATransfer_Type" };
        public static GABuryPoint BP104004 = new GABuryPoint { ID = "BP104004", Category = "WhatsAppTransfer", Action = "WATransfer_CheckAndroid" };
        public static GABuryPoint BP104005 = new GABuryPoint { ID = "BP104005", Category = "WhatsAppTransfer", Action = "WATransfer_AndroidConnect" };
        public static GABuryPoint BP104006 = new GABuryPoint { ID = "BP104006", Category = "WhatsAppTransfer", Action = "WATransfer_CheckiOS" };
        public static GABuryPoint BP104007 = new GABuryPoint { ID = "BP104007", Category = "WhatsAppTransfer", Action = "WATransfer_iOSConnect" };
        public static GABuryPoint BP104008 = new GABuryPoint { ID = "BP104008", Category = "WhatsAppTransfer", Action = "WATransfer_CheckInstall" };
        public static GABuryPoint BP104009 = new GABuryPoint { ID = "BP104009", Category = "WhatsAppTransfer", Action = "WATransfer_CheckPwd" };
        public static GABuryPoint BP104010 = new GABuryPoint { ID = "BP104010", Category = "WhatsAppTransfer", Action = "WATransfer_RemovePwd" };
        public static GABuryPoint BP104011 = new GABuryPoint { ID = "BP104011", Category = "WhatsAppTransfer", Action = "WATransfer_RemovePwdResult" };
        /// <summary>
        /// The transfer overloads use only parts of these actions. ReportTransferGA keeps the text
        /// after the last underscore, so "WATransfer_iOStoA_BackupiOSResult" becomes
        /// "BackupiOSResult". ReportTransferHeadGA keeps the text after the first underscore,
        /// giving "iOStoA_BackupiOSResult".
        /// </summary>
        public static GABuryPoint BP104013 = new GABuryPoint { ID = "BP104013", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_BackupiOS" };
        public static GABuryPoint BP104014 = new GABuryPoint { ID = "BP104014", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_BackupiOSResult" };
        public static GABuryPoint BP104015 = new GABuryPoint { ID = "BP104015", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_GetKey" };
        public static GABuryPoint BP104016 = new GABuryPoint { ID = "BP104016", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_GetKeyCode" };
        public static GABuryPoint BP104017 = new GABuryPoint { ID = "BP104017", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_GetKeyFailCode" };
        public static GABuryPoint BP104018 = new GABuryPoint { ID = "BP104018", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_GetKeyResult" };
        public static GABuryPoint BP104019 = new GABuryPoint { ID = "BP104019", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_DealData" };
        public static GABuryPoint BP104020 = new GABuryPoint { ID = "BP104020", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_ConvertResult" };
        public static GABuryPoint BP104021 = new GABuryPoint { ID = "BP104021", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Upload" };
        public static GABuryPoint BP104022 = new GABuryPoint { ID = "BP104022", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_UploadResult" };
        public static GABuryPoint BP104023 = new GABuryPoint { ID = "BP104023", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Encrypt" };
        public static GABuryPoint BP104024 = new GABuryPoint { ID = "BP104024", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_EncryptResult" };
        public static GABuryPoint BP104025 = new GABuryPoint { ID = "BP104025", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Push" };
        public static GABuryPoint BP104026 = new GABuryPoint { ID = "BP104026", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_PushNoSpace" };
        public static GABuryPoint BP104027 = new GABuryPoint { ID = "BP104027", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_RenameResult" };
        public static GABuryPoint BP104028 = new GABuryPoint { ID = "BP104028", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_PushDbResult" };
        public static GABuryPoint BP104029 = new GABuryPoint { ID = "BP104029", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_PushFileResult" };
        public static GABuryPoint BP104030 = new GABuryPoint { ID = "BP104030", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_PushRate" };
        public static GABuryPoint BP104031 = new GABuryPoint { ID = "BP104031", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_ReDatabases1" };
        public static GABuryPoint BP104032 = new GABuryPoint { ID = "BP104032", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Uninstall" };
        public static GABuryPoint BP104033 = new GABuryPoint { ID = "BP104033", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_ReDatabases2" };
        public static GABuryPoint BP104034 = new GABuryPoint { ID = "BP104034", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Success" };
        public static GABuryPoint BP104035 = new GABuryPoint { ID = "BP104035", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Back" };
        public static GABuryPoint BP104036 = new GABuryPoint { ID = "BP104036", Category = "WhatsAppTransfer", Action = "" };
        public static GABuryPoint BP104037 = new GABuryPoint { ID = "BP104037", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_BackupA" };
        public static GABuryPoint BP104038 = new GABuryPoint { ID = "BP104038", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Create" };
        public static GABuryPoint BP104039 = new GABuryPoint { ID = "BP104039", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Choose" };
        public static GABuryPoint BP104040 = new GABuryPoint { ID = "BP104040", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Pull" };
        public static GABuryPoint BP104041 = new GABuryPoint { ID = "BP104041", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_PullNoSpace" };
        public static GABuryPoint BP104042 = new GABuryPoint { ID = "BP104042", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_PullDbResult" };
        public static GABuryPoint BP104043 = new GABuryPoint { ID = "BP104043", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_PullFileResult" };
        public static GABuryPoint BP104044 = new GABuryPoint { ID = "BP104044", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_PullRate" };
        public static GABuryPoint BP104050 = new GABuryPoint { ID = "BP104050", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_DecryptResult" };
        public static GABuryPoint BP104054 = new GABuryPoint { ID = "BP104054", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Restore" };
        public static GABuryPoint BP104056 = new GABuryPoint { ID = "BP104056", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Update" };
        public static GABuryPoint BP104057 = new GABuryPoint { ID = "BP104057", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_StartRestore" };
        public static GABuryPoint BP104058 = new GABuryPoint { ID = "BP104058", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_RestoreResult" };
        public static GABuryPoint BP104059 = new GABuryPoint { ID = "BP104059", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_scan" };
        public static GABuryPoint BP104060 = new GABuryPoint { ID = "BP104060", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_nascan" };
        public static GABuryPoint BP104061 = new GABuryPoint { ID = "BP104061", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_scantime" };
        public static GABuryPoint BP104062 = new GABuryPoint { ID = "BP104062", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_scantimego" };
        public static GABuryPoint BP104063 = new GABuryPoint { ID = "BP104063", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_scanl" };
        public static GABuryPoint BP104064 = new GABuryPoint { ID = "BP104064", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_codetime" };
        public static GABuryPoint BP104065 = new GABuryPoint { ID = "BP104065", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_codetimego" };
        public static GABuryPoint BP104066 = new GABuryPoint { ID = "BP104066", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_naPIN" };
        public static GABuryPoint BP104067 = new GABuryPoint { ID = "BP104067", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Download" };
        public static GABuryPoint BP104068 = new GABuryPoint { ID = "BP104068", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_DownloadDatabase" };
        public static GABuryPoint BP104069 = new GABuryPoint { ID = "BP104069", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_DownloadContacts" };
        public static GABuryPoint BP104070 = new GABuryPoint { ID = "BP104070", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_DownloadNodata" };
        public static GABuryPoint BP104071 = new GABuryPoint { ID = "BP104071", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Click" };
        public static GABuryPoint BP104072 = new GABuryPoint { ID = "BP104072", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_GDBackupAndroid_data" };
        public static GABuryPoint BP104073 = new GABuryPoint { ID = "BP104073", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_SQL" };
        public static GABuryPoint BP104074 = new GABuryPoint { ID = "BP104074", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_files" };
        public static GABuryPoint BP104075 = new GABuryPoint { ID = "BP104075", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_DealDataresult" };
        public static GABuryPoint BP104076 = new GABuryPoint { ID = "BP104076", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_intofiles " };
        public static GABuryPoint BP104077 = new GABuryPoint { ID = "BP104077", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_SecondDownloadDatabase" };
        public static GABuryPoint BP104078 = new GABuryPoint { ID = "BP104078", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_restore_files" };
        public static GABuryPoint BP104079 = new GABuryPoint { ID = "BP104079", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Transfer_files" };
        public static GABuryPoint BP104080 = new GABuryPoint { ID = "BP104080", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_UploadDatabase" };
        public static GABuryPoint BP104081 = new GABuryPoint { ID = "BP104081", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_Merge" };
        public static GABuryPoint BP104082 = new GABuryPoint { ID = "BP104082", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_MergeResult" };
        public static GABuryPoint BP104083 = new GABuryPoint { ID = "BP104083", Category = "WhatsAppTransfer", Action = "WATransfer_iOStoA_MPullNoSpace" };
        /// <summary>
        /// "Merge" is not the default category, so GetCategory returns it unchanged whatever the
        /// current transfer type.
        /// </summary>
        public static GABuryPoint BP1040084 = new GABuryPoint { ID = "BP1040084", Category = "Merge", Action = "WAMergeTransfer_Click" };
        public static GABuryPoint BP104085 = new GABuryPoint { ID = "BP104085", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyClose" };
        public static GABuryPoint BP104086 = new GABuryPoint { ID = "BP104086", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyArrow" };
        public static GABuryPoint BP104087 = new GABuryPoint { ID = "BP104087", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_TurnoffGuide" };
        public static GABuryPoint BP104088 = new GABuryPoint { ID = "BP104088", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64Key123RArrow" };
        public static GABuryPoint BP104089 = new GABuryPoint { ID = "BP104085", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64Key123Next" };
        public static GABuryPoint BP104090 = new GABuryPoint { ID = "BP104090", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64Key456Arrow" };
        public static GABuryPoint BP104091 = new GABuryPoint { ID = "BP104091", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64Key456Next" };
        public static GABuryPoint BP104092 = new GABuryPoint { ID = "BP104092", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64Key789LArrow" };
        public static GABuryPoint BP104093 = new GABuryPoint { ID = "BP104093", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyScan" };
        public static GABuryPoint BP104094 = new GABuryPoint { ID = "BP104094", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyScanOK" };
        public static GABuryPoint BP104095 = new GABuryPoint { ID = "BP104095", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_BackupNext" };
        public static GABuryPoint BP104096 = new GABuryPoint { ID = "BP104096", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_BackupNextOK" };
        public static GABuryPoint BP104097 = new GABuryPoint { ID = "BP104085", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Auto64KeyShow" };
        public static GABuryPoint BP104098 = new GABuryPoint { ID = "BP104098", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_ManualCheck" };
        public static GABuryPoint BP104099 = new GABuryPoint { ID = "BP104099", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyReBackup" };
        public static GABuryPoint BP104100 = new GABuryPoint { ID = "BP104100", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyManualShow" };
        public static GABuryPoint BP104101 = new GABuryPoint { ID = "BP104101", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_ReManualCheck" };
        public static GABuryPoint BP104102 = new GABuryPoint { ID = "BP104102", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Manual64KeyReBackup" };
        public static GABuryPoint BP104103 = new GABuryPoint { ID = "BP104103", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_Manual64KeyRetry" };
        public static GABuryPoint BP104104 = new GABuryPoint { ID = "BP104104", Category = "WhatsAppTransfer", Action = "WATransfer_AtoiOS_64KeyPath" };
        /// <summary>
        /// These points have an empty category, and GetCategory returns non-default categories as
        /// they are. Through ReportGA(GABuryPoint) they are sent with that empty category.
        /// ReportTransferGA(transferType, bp) ignores bp.Category and computes its own.
        /// </summary>
        public static GABuryPoint BP104105 = new GABuryPoint { ID = "BP104105", Category = "", Action = "AutoPage" };
        public static GABuryPoint BP104106 = new GABuryPoint { ID = "BP104106", Category = "", Action = "ManualPage" };
        public static GABuryPoint BP104107 = new GABuryPoint { ID = "BP104107", Category = "", Action = "CheckClick" };
        public static GABuryPoint BP104108 = new GABuryPoint { ID = "BP104108", Category = "", Action = "ScanClick" };
        public static GABuryPoint BP104109 = new GABuryPoint { ID = "BP104109", Category = "", Action = "ManualClick" };
        public static GABuryPoint BP104110 = new GABuryPoint { ID = "BP104110", Category = "", Action = "OCRClick" };
        public static GABuryPoint BP104111 = new GABuryPoint { ID = "BP104111", Category = "", Action = "ScanFailed" };
        public static GABuryPoint BP104112 = new GABuryPoint { ID = "BP104112", Category = "", Action = "inputClick" };
        public static GABuryPoint BP104113 = new GABuryPoint { ID = "BP104113", Category = "", Action = "RetryClick" };
        public static GABuryPoint BP104114 = new GABuryPoint { ID = "BP104114", Category = "", Action = "ScanFailedShown" };
        public static GABuryPoint BP104115 = new GABuryPoint { ID = "BP104115", Category = "", Action = "View64KeyClick" };
        public static GABuryPoint BP104116 = new GABuryPoint { ID = "BP104116", Category = "", Action = "64KeyManualShow" };
        public static GABuryPoint BP104117 = new GABuryPoint { ID = "BP104117", Category = "", Action = "ReManualCheck" };
        public static GABuryPoint BP104118 = new GABuryPoint { ID = "BP104118", Category = "", Action = "Manual64KeyReBackup" };
        public static GABuryPoint BP104119 = new GABuryPoint { ID = "BP104119", Category = "", Action = "Manual64KeyRetry" };
        public static GABuryPoint BP104120 = new GABuryPoint { ID = "BP104120", Category = "", Action = "CheckSuccess" };
        public static GABuryPoint BP104121 = new GABuryPoint { ID = "BP104121", Category = "", Action = "ManualCheckSuccess" };
        public static GABuryPoint BP104122 = new GABuryPoint { ID = "BP104122", Category = "", Action = "AutoCheckSuccess" };
        public static GABuryPoint BP104123 = new GABuryPoint { ID = "BP104123", Category = "", Action = "ManualReCheckSuccess" };
        public static GABuryPoint BP104124 = new GABuryPoint { ID = "BP104124", Category = "", Action = "Buy_NewMerge" };
        public static GABuryPoint BP104125 = new GABuryPoint { ID = "BP104125", Category = "", Action = "ClickFill_Key" };
        public static GABuryPoint BP104126 = new GABuryPoint { ID = "BP104126", Category = "", Action = "SuccessFill_Key" };
        public static GABuryPoint BP104127 = new GABuryPoint { ID = "BP104127", Category = "", Action = "FailFill_Key" };
        public static GABuryPoint BP104128 = new GABuryPoint { ID = "BP104128", Category = "", Action = "ClickFillAgain_Show" };
        public static GABuryPoint BP104129 = new GABuryPoint { ID = "BP104129", Category = "", Action = "ClickFillAgain_Key" };
        public static GABuryPoint BP104130 = new GABuryPoint { ID = "BP104130", Category = "", Action = "ClickFill_WABKey" };
        public static GABuryPoint BP104131 = new GABuryPoint { ID = "BP104131", Category = "", Action = "ClickFillAgain_WABShow" };
        public static GABuryPoint BP104132 = new GABuryPoint { ID = "BP104132", Category = "", Action = "ClickFillAgain_WABKey" };
        public static GABuryPoint BP104133 = new GABuryPoint { ID = "BP104133", Category = "", Action = "SuccessFill_WABKey" };
        public static GABuryPoint BP104134 = new GABuryPoint { ID = "BP104134", Category = "", Action = "FailFill_WABKey" };
        /// <summary>
        /// Backup-category points keep their category. Actions holding "WA", such as
        /// "WABackup_BuyTips", are still rewritten for Business, GB or other apps.
        /// </summary>
        public static GABuryPoint BP105001 = new GABuryPoint { ID = "BP105001", Category = "Backup", Action = "Backup_Click" };
        public static GABuryPoint BP105002 = new GABuryPoint { ID = "BP105002", Category = "Backup", Action = "Backup_Type" };
        public static GABuryPoint BP105003 = new GABuryPoint { ID = "BP105003", Category = "Backup", Action = "WABackup_BuyTips" };
        public static GABuryPoint BP105008 = new GABuryPoint { ID = "BP105008", Category = "Backup", Action = "BackupiOS_Start" };
        public static GABuryPoint BP105009 = new GABuryPoint { ID = "BP105009", Category = "Backup", Action = "BackupiOS_Exc" };
        public static GABuryPoint BP105010 = new GABuryPoint { ID = "BP105010", Category = "Backup", Action = "BackupiOS_NoData" };
        public static GABuryPoint BP105011 = new GABuryPoint { ID = "BP105011", Category = "Backup", Action = "BackupiOS_Success" };
        public static GABuryPoint BP105012 = new GABuryPoint { ID = "BP105012", Category = "Backup", Action = "BackupiOS_Back" };
        public static GABuryPoint BP105014 = new GABuryPoint { ID = "BP105014", Category = "Backup", Action = "WABackupAndroid_Start" };
        /// <summary>
        /// These Android-side and Google Drive points use the WhatsAppTransfer category. When
        /// reported through ReportGA(GABuryPoint), the category therefore follows the current
        /// function type rather than reading Backup.
        /// </summary>
        public static GABuryPoint BP105017 = new GABuryPoint { ID = "BP105017", Category = "WhatsAppTransfer", Action = "WABackupAndroid_Decrypt" };
        /// <summary>
        /// Actions that already contain "_GD" are not given a second "_GD" by the Google-backup
        /// step in ReplaceActionAppName.
        /// </summary>
        public static GABuryPoint BP105020 = new GABuryPoint { ID = "BP105020", Category = "WhatsAppTransfer", Action = "WA_GDBackup_login_entry" };
        public static GABuryPoint BP105021 = new GABuryPoint { ID = "BP105021", Category = "WhatsAppTransfer", Action = "WA_GDBackup_login_screen" };
        public static GABuryPoint BP105022 = new GABuryPoint { ID = "BP105022", Category = "WhatsAppTransfer", Action = "WA_GDaccount_password_corret" };
        public static GABuryPoint BP105023 = new GABuryPoint { ID = "BP105023", Category = "WhatsAppTransfer", Action = "WA_GDaccount_password_corret_text_verification" };
        public static GABuryPoint BP105024 = new GABuryPoint { ID = "BP105024", Category = "WhatsAppTransfer", Action = "WA_GDaccount_password_false" };
        public static GABuryPoint BP105025 = new GABuryPoint { ID = "BP105025", Category = "WhatsAppTransfer", Action = "WA_GDBackup_forget_password_click" };
        public static GABuryPoint BP105026 = new GABuryPoint { ID = "BP105026", Category = "WhatsAppTransfer", Action = "WA_GDtwo_tep_verification_turn" };
        public static GABuryPoint BP105027 = new GABuryPoint { ID = "BP105027", Category = "WhatsAppTransfer", Action = "WA_GDtwo_tep_verification_close_click" };
        public static GABuryPoint BP105028 = new GABuryPoint { ID = "BP105028", Category = "WhatsAppTransfer", Action = "WA_GDBackup_two_tep_verification_captcha_imput" };
        public static GABuryPoint BP105029 = new GABuryPoint { ID = "BP105029", Category = "WhatsAppTransfer", Action = "WA_GDcaptcha_corret" };
        public static GABuryPoint BP105030 = new GABuryPoint { ID = "BP105030", Category = "WhatsAppTransfer", Action = "WA_GDcaptcha_false" };
        /// <summary>
        /// iCloud backup points keep the Backup category. Their "WA_" prefix is still subject to
        /// the app-name rewrite.
        /// </summary>
        public static GABuryPoint BP105033 = new GABuryPoint { ID = "BP105033", Category = "Backup", Action = "WA_iCloudBackup_Login" };
        public static GABuryPoint BP105034 = new GABuryPoint { ID = "BP105034", Category = "Backup", Action = "WA_iCloudBackup_LoginResult" };
        public static GABuryPoint BP105035 = new GABuryPoint { ID = "BP105035", Category = "Backup", Action = "WA_iCloudBackup_ForgetPassword" };
        public static GABuryPoint BP105036 = new GABuryPoint { ID = "BP105036", Category = "Backup", Action = "WA_iCloudBackup_2FA" };
        public static GABuryPoint BP105037 = new GABuryPoint { ID = "BP105037", Category = "Backup", Action = "WA_iCloudBackup_2FASend" };
        public static GABuryPoint BP105038 = new GABuryPoint { ID = "BP105038", Category = "Backup", Action = "WA_iCloudBackup_2FAMessage" };
        public static GABuryPoint BP105039 = new GABuryPoint { ID = "BP105039", Category = "Backup", Action = "WA_iCloudBackup_2FAVoice" };
        public static GABuryPoint BP105040 = new GABuryPoint { ID = "BP105040", Category = "Backup", Action = "WA_iCloudBackup_2FAVoiceHelp" };
        public static GABuryPoint BP105041 = new GABuryPoint { ID = "BP105041", Category = "Backup", Action = "WA_iCloudBackup_2FAResult" };
        public static GABuryPoint BP105042 = new GABuryPoint { ID = "BP105042", Category = "Backup", Action = "WA_iCloudBackup_Download" };
        public static GABuryPoint BP105043 = new GABuryPoint { ID = "BP105043", Category = "Backup", Action = "WA_iCloudBackup_DownloadResult" };
        public static GABuryPoint BP105044 = new GABuryPoint { ID = "BP105044", Category = "Backup", Action = "WA_iCloudBackup_SelectBackup" };
        public static GABuryPoint BP105045 = new GABuryPoint { ID = "BP105045", Category = "Backup", Action = "WA_iCloudBackup_GetKey" };
        public static GABuryPoint BP105046 = new GABuryPoint { ID = "BP105046", Category = "Backup", Action = "WA_iCloudBackup_GetKeyCode" };
        public static GABuryPoint BP105047 = new GABuryPoint { ID = "BP105047", Category = "Backup", Action = "WA_iCloudBackup_GetKeyFailCode" };
        public static GABuryPoint BP105048 = new GABuryPoint { ID = "BP105048", Category = "Backup", Action = "WA_iCloudBackup_GetKeyResult" };
        public static GABuryPoint BP105049 = new GABuryPoint { ID = "BP105049", Category = "Backup", Action = "WA_iCloudBackup_EndtoendClick" };
        public static GABuryPoint BP105050 = new GABuryPoint { ID = "BP105050", Category = "Backup", Action = "WA_iCloudBackup_EndtoendResult" };
        public static GABuryPoint BP105051 = new GABuryPoint { ID = "BP105051", Category = "Backup", Action = "WA_iCloudBackup_Decrypt" };
        public static GABuryPoint BP105052 = new GABuryPoint { ID = "BP105052", Category = "Backup", Action = "WA_iCloudBackup_DecryptResult" };
        public static GABuryPoint BP105053 = new GABuryPoint { ID = "BP105053", Category = "Backup", Action = "WA_iCloudBackup_Generate" };
        public static GABuryPoint BP105054 = new GABuryPoint { ID = "BP105054", Category = "Backup", Action = "WA_iCloudBackup_GenerateResult" };
        public static GABuryPoint BP105055 = new GABuryPoint { ID = "BP105055", Category = "Backup", Action = "WA_iCloudBackup_Success" };
        public static GABuryPoint BP105056 = new GABuryPoint { ID = "BP105056", Category = "Backup", Action = "WA_iCloudBackup_PhoneClick" };
        public static GABuryPoint BP105057 = new GABuryPoint { ID = "BP105057", Category = "Backup", Action = "WA_iCloudBackup_2FARequestDevice" };
        public static GABuryPoint BP105058 = new GABuryPoint { ID = "BP105058", Category = "Backup", Action = "WA_iCloudBackup_2FARequestNumber" };
        public static GABuryPoint BP105059 = new GABuryPoint { ID = "BP105059", Category = "Backup", Action = "WA_iCloudBackup_2FADeviceResult" };
        public static GABuryPoint BP105060 = new GABuryPoint { ID = "BP105060", Category = "Backup", Action = "WA_iCloudBackup_2FANumberResult" };
        /// <summary>
        /// Restore-category points; ReportFuncTypeGA only rewrites actions beginning "WATransfer_",
        /// so these go through the app-name path instead.
        /// </summary>
        public static GABuryPoint BP106001 = new GABuryPoint { ID = "BP106001", Category = "Restore", Action = "Restore_Click" };
        public static GABuryPoint BP106002 = new GABuryPoint { ID = "BP106002", Category = "Restore", Action = "Restore_Type" };
        public static GABuryPoint BP106003 = new GABuryPoint { ID = "BP106003", Category = "Restore", Action = "Restore_BuyTips" };
        public static GABuryPoint BP106008 = new GABuryPoint { ID = "BP106008", Category = "Restore", Action = "Restore_iOStoiOS" };
        public static GABuryPoint BP106009 = new GABuryPoint { ID = "BP106009", Category = "Restore", Action = "Restore_iOStoiOS_Exc" };
        public static GABuryPoint BP106010 = new GABuryPoint { ID = "BP106010", Category = "Restore", Action = "Restore_iOStoiOS_Success" };
        public static GABuryPoint BP106011 = new GABuryPoint { ID = "BP106011", Category = "Restore", Action = "Restore_iOStoiOS_Back" };
        /// <summary>
        /// Purchase points. Actions containing "WhatsApp" are rewritten, for example
        /// "Buy_WhatsAppTransfer" becomes "Buy_GBWhatsAppTransfer" for GB when no Google backup or
        /// Business state is active.
        /// </summary>
        public static GABuryPoint BP108001 = new GABuryPoint { ID = "BP108001", Category = "Buy", Action = "Buy_Home" };
        public static GABuryPoint BP108002 = new GABuryPoint { ID = "BP108002", Category = "Buy", Action = "Buy_Register" };
        public static GABuryPoint BP108003 = new GABuryPoint { ID = "BP108003", Category = "Buy", Action = "Buy_WhatsAppTransfer" };
        public static GABuryPoint BP108004 = new GABuryPoint { ID = "BP108004", Category = "Buy", Action = "Buy_WhatsAppBackup" };
        public static GABuryPoint BP108005 = new GABuryPoint { ID = "BP108005", Category = "Buy", Action = "Buy_WhatsAppRestoreToiOS" };
        public static GABuryPoint BP108006 = new GABuryPoint { ID = "BP108006", Category = "Buy", Action = "Buy_WhatsAppRestoreToAndroid" };
        public static GABuryPoint BP108007 = new GABuryPoint { ID = "BP108007", Category = "Buy", Action = "Buy_LINERestoreToiOS" };
        public static GABuryPoint BP108008 = new GABuryPoint { ID = "BP108008", Category = "Buy", Action = "Buy_ViberRestoreToiOS" };
        public static GABuryPoint BP108009 = new GABuryPoint { ID = "BP108009", Category = "Buy", Action = "Buy_KikRestoreToiOS" };
        public static GABuryPoint BP108010 = new GABuryPoint { ID = "BP108010", Category = "Buy", Action = "Buy_WeChatRestoreToiOS" };
        public static GABuryPoint BP108011 = new GABuryPoint { ID = "BP108011", Category = "Buy", Action = "Buy_WhatsAppExport" };
        public static GABuryPoint BP1080012 = new GABuryPoint { ID = "BP1080012", Category = "Buy", Action = "Buy_Merge" };
        public static GABuryPoint BP1080013 = new GABuryPoint { ID = "BP1080013", Category = "Buy", Action = "Buy_Encryption" };
        public static GABuryPoint BP1080014 = new GABuryPoint { ID = "BP1080014", Category = "Buy", Action = "Buy_iCloud" };
        /// <summary>
        /// View-category points; most allow rewriting, so "ViewBackup_ClickWAToAndroid" becomes
        /// "ViewBackup_ClickWABToAndroid" for Business.
        /// </summary>
        public static GABuryPoint BP109001 = new GABuryPoint { ID = "BP109001", Category = "View", Action = "ViewBackup" };
        public static GABuryPoint BP109002 = new GABuryPoint { ID = "BP109002", Category = "View", Action = "ViewBackup_Start" };
        public static GABuryPoint BP109003 = new GABuryPoint { ID = "BP109003", Category = "View", Action = "ViewBackup_Result" };
        public static GABuryPoint BP109004 = new GABuryPoint { ID = "BP109004", Category = "View", Action = "ExportBackup" };
        public static GABuryPoint BP109005 = new GABuryPoint { ID = "BP109005", Category = "View", Action = "ExportBackup_BuyTips" };
        public static GABuryPoint BP109006 = new GABuryPoint { ID = "BP109006", Category = "View", Action = "ExportBackup_Start" };
        public static GABuryPoint BP109007 = new GABuryPoint { ID = "BP109007", Category = "View", Action = "ExportBackup_Result" };
        public static GABuryPoint BP109008 = new GABuryPoint { ID = "BP109008", Category = "View", Action = "ViewBackup_ClickToiOS" };
        public static GABuryPoint BP109009 = new GABuryPoint { ID = "BP109009", Category = "View", Action = "ViewBackup_ClickWAToAndroid" };
        public static GABuryPoint BP109010 = new GABuryPoint { ID = "BP109010", Category = "View", Action = "ViewBackup_ClickWABToAndroid" };
        /// <summary>
        /// IsReplace is false here, so ReportGA(GABuryPoint) sends "ViewBackup_ClickToWA" literally
        /// in every app state.
        /// </summary>
        public static GABuryPoint BP1090011 = new GABuryPoint { ID = "BP1090011", Category = "View", Action = "ViewBackup_ClickToWA", IsReplace = false };
        public static GABuryPoint BP1090012 = new GABuryPoint { ID = "BP1090012", Category = "View", Action = "ViewBackup_ClickToGB" };
        public static GABuryPoint BP109013 = new GABuryPoint { ID = "BP109013", Category = "View", Action = "ViewBackup_ClickGBToWA", IsReplace = false };
        public static GABuryPoint BP109014 = new GABuryPoint { ID = "BP109014", Category = "View", Action = "ViewBackup_ClickGBToGB" };
        /// <summary>
        /// Dev_Check and CrashRate points have no app tokens and pass through every rewrite
        /// unchanged.
        /// </summary>
        public static GABuryPoint BP109015 = new GABuryPoint { ID = "BP109015", Category = "Dev_Check", Action = "AutoDumpFiles" };
        public static GABuryPoint BP109016 = new GABuryPoint { ID = "BP109016", Category = "CrashRate", Action = "StartSuccess" };
        public static GABuryPoint BP109017 = new GABuryPoint { ID = "BP109017", Category = "View", Action = "View_Rename" };
        public static GABuryPoint BP109018 = new GABuryPoint { ID = "BP109018", Category = "View", Action = "View_Open" };
        public static GABuryPoint BP109019 = new GABuryPoint { ID = "BP109019", Category = "View", Action = "View_Encryption" };
        public static GABuryPoint BP109020 = new GABuryPoint { ID = "BP109020", Category = "View", Action = "View_Lock" };
        public static GABuryPoint BP109021 = new GABuryPoint { ID = "BP109021", Category = "View", Action = "View_ChangePassword" };
        public static GABuryPoint BP109022 = new GABuryPoint { ID = "BP109022", Category = "View", Action = "View_ForgetPassword" };
        public static GABuryPoint BP109023 = new GABuryPoint { ID = "BP109023", Category = "View", Action = "View_SetPassword" };
        public static GABuryPoint BP109024 = new GABuryPoint { ID = "BP109024", Category = "View", Action = "View_ChangePasswordSuc" };
        public static GABuryPoint BP109025 = new GABuryPoint { ID = "BP109025", Category = "View", Action = "View_RemovePassword" };
        public static GABuryPoint BP109026 = new GABuryPoint { ID = "BP109026", Category = "Dev_Check", Action = "AutoLocalDumpFiles" };
        public static GABuryPoint BP111001 = new GABuryPoint { ID = "BP111001", Category = "GBWhatsApp", Action = "GB_feedback" };

        /// <summary>
        /// GA
        /// </summary>
        public static void SetGAPara(bool isStart = false)
        {
            try
            {
                ProductVersion =  AppBase.GetVersion().ToString();
                var isReg = ComRegisterHelper.IsRegisted ? "1" : "0"; //是否注册1：注册，0.没注册
                // For version 1.2.3 on a registered copy this yields "&cd1=1.2.3&cd2=1&cd3=Net".
                Dimension = string.Format("&cd1={0}&cd2={1}&cd3={2}", ProductVersion, isReg, "Net");
                // cd4 holds the OS version, cd5 the language, cd6 the region, cd7 New/Old/Unknown
                // and cd8 First/NoFirst/Unknown. The values are inserted exactly as the helpers
                // return them.
                NewDimension = string.Format("&cd1={0}&cd2={1}&cd3={2}&cd4={3}&cd5={4}&cd6={5}&cd7={6}&cd8={7}", ProductVersion, isReg, "Net", SysOsHelper.GetOsVersion(), GetCoreLanguage(), GetCoreCountry(), GetCoreUserType(), GetCoreFirstStart());
                if (isStart)
                {
                    // The monitor receives only the three-parameter Dimension, not NewDimension.
                    TSMonitorCLR.MonitorHelper.StartMonitorExe(OPID, PRODUCTName, ProductVersion, Dimension);
                }
            }
            catch (Exception ex)
            {
                // Failures here leave later reports with whatever Dimension was last built, which
                // is empty if this never succeeded.
                LogHelper.WriteErrorLog("SetGAPara exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the language tag for cd5. It looks the current culture name up in
        /// LanguageInfo.DicLangFileNameToFlags and falls back to the lower-case two-letter ISO
        /// language code. It returns the literal text "Null" when no culture is set or the result
        /// is blank.
        /// </summary>
        private static string GetCoreLanguage()
        {
            var currentCultureInfo = AppViewHelper.LanguageService.CurrentCultureInfo;
            if (currentCultureInfo == null)
            {
                return "Null";
            }

            string value;
            if (!LanguageInfo.DicLangFileNameToFlags.TryGetValue(currentCultureInfo.Name, out value))
            {
                // A culture such as "fr-FR" that is missing from the dictionary reports "fr".
                value = currentCultureInfo.TwoLetterISOLanguageName.ToLowerInvariant();
            }

            return string.IsNullOrWhiteSpace(value) ? "Null" : value;
        }

        /// <summary>
        /// Returns the upper-case two-letter region of the current Windows region for cd6, or
        /// "Unknown". ArgumentException from the region lookup is caught here; any other exception
        /// reaches SetGAPara's catch.
        /// </summary>
        private static string GetCoreCountry()
        {
            try
            {
                var country = RegionInfo.CurrentRegion.TwoLetterISORegionName?.ToUpperInvariant();
                // "IV" is the region code of the invariant culture, so it is treated like a
                // missing or malformed code.
                return country is null || country.Length != 2 || country == "IV" ? "Unknown" : country;
            }
            catch (ArgumentException)
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Loads or creates the persisted first-start time that drives cd7 and cd8; it must run
        /// before SetGAPara for those dimensions to be known. Both fields are reset first, so every
        /// early return or caught exception leaves them null and both dimensions report Unknown.
        /// </summary>
        internal static void InitializeCoreUserState()
        {
            _coreFirstStartUtc = null;
            _isFirstStartThisRun = null;
            try
            {
                var now = DateTime.UtcNow;
                // No stored key means this is the first run. The current UTC time is saved and
                // this run is marked as the first start.
                if (!ExeConfigHelper.IsExistKey(CoreFirstStartConfigKey))
                {
                    // The "o" format writes a UTC value with a trailing Z, which the RoundtripKind
                    // parse below turns back into a Utc-kind DateTime.
                    if (!ExeConfigHelper.SetValue(
                        CoreFirstStartConfigKey,
                        now.ToString("o", CultureInfo.InvariantCulture)))
                    {
                        // If the value cannot be persisted, the state stays unknown rather than
                        // claiming a first start that the next run could not confirm.
                        return;
                    }

                    _coreFirstStartUtc = now;
                    _isFirstStartThisRun = true;
                    return;
                }

                // The key exists but its value could not be read, so both dimensions stay unknown.
                if (!ExeConfigHelper.TryGetValue(CoreFirstStartConfigKey, out var rawValue))
                {
                    return;
                }

                // The value must match the "o" format exactly, parse as UTC and not lie after the
                // current time. A value without the Z suffix parses as Local or Unspecified and is
                // rejected.
                if (!DateTime.TryParseExact(
                        rawValue,
                        "o",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.RoundtripKind,
                        out var firstStart)
                    || firstStart.Kind != DateTimeKind.Utc
                    || firstStart > now)
                {
                    // The stored key is left untouched, so the same invalid value is rejected
                    // again on every later run.
                    LogHelper.WriteErrorLog(
                        "GA first start time is invalid. Both cd7 and cd8 will be Unknown.");
                    return;
                }

                // A valid earlier timestamp marks this run as not the first one.
                _coreFirstStartUtc = firstStart;
                _isFirstStartThisRun = false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("InitializeCoreUserState failed", ex);
            }
        }

        /// <summary>
        /// Compares the first-start age against 24 hours at the moment SetGAPara calls it. A first
        /// start 2 hours ago gives "New" and one 30 hours ago gives "Old". A session that crosses
        /// the 24-hour mark keeps "New" until SetGAPara runs again.
        /// </summary>
        private static string GetCoreUserType()
        {
            if (!_coreFirstStartUtc.HasValue)
            {
                return "Unknown";
            }

            return DateTime.UtcNow - _coreFirstStartUtc.Value < TimeSpan.FromHours(24)
                ? "New"
                : "Old";
        }

        /// <summary>
        /// Maps the three-state first-run flag to the cd8 text.
        /// </summary>
        private static string GetCoreFirstStart()
        {
            if (!_isFirstStartThisRun.HasValue)
            {
                return "Unknown";
            }

            return _isFirstStartThisRun.Value ? "First" : "NoFirst";
        }

        /// <summary>
        /// Honours the point's IsReplace flag: when false, the action is returned as declared;
        /// otherwise it goes through the string rewrite.
        /// </summary>
        internal static string ReplaceActionAppName(GABuryPoint bp)
        {
            if (!bp.IsReplace)
                return bp.Action;

            return ReplaceActionAppName(bp.Action);
        }

        /// <summary>
        /// Rewrites "WA" and "WhatsApp" tokens in an action to match the current app state, using
        /// case-sensitive replacement. "WA" matches in "WATransfer" but not inside "WhatsApp". The
        /// Google-backup step does not return, so the later rules apply on top of it. The Business,
        /// GB and merge branches each return immediately, and only one of them applies.
        /// </summary>
        internal static string ReplaceActionAppName(string transferType)
        {
            // For Google backup, "WATransfer_AtoiOS_Pull" becomes "WA_GDTransfer_AtoiOS_Pull".
            // Actions that already contain "_GD", such as "WA_GDBackup_login_entry", skip the
            // insertion.
            if (SocialAppsHelper.IsGoogleBackup || SocialAppsHelper.IsBackupingGoogle)
            {
                if (!transferType.Contains("_GD"))
                {
                    transferType = transferType.Replace("WA", "WA_GD");
                    transferType = transferType.Replace("WhatsApp", "WhatsApp_GD");
                }
                // Any "_GDAto" sequence, whether just produced or already present, is shortened to
                // "_GDto".
                transferType = transferType.Replace("_GDAto", "_GDto");
            }
            #region 
            // WhatsApp Business is checked before GB and the plain merge types, so a Business
            // state never reaches those branches.
            if (SocialAppsHelper.IsWhatsAppBusiness)
            {
                switch (SocialAppsHelper.CurrentTransferType)
                {
                    // Business merge transfers turn "WATransfer_iOStoA_Merge" into
                    // "WABMergeTransfer_iOStoA_Merge". An action already containing "WAMerge",
                    // such as "WAMergeTransfer_Click", becomes "WABMergeTransfer_Click" instead of
                    // gaining a second "Merge".
                    case TransferType.WAMToAndroidWAM:
                    case TransferType.AndroidWAMToAndroidWAM:
                        {
                            if (!transferType.Contains("WAMerge"))
                            {
                                transferType = transferType.Replace("WA", "WABMerge");
                            }
                            transferType = transferType.Replace("WAMerge", "WABMerge");
                            transferType = transferType.Replace("WhatsApp", "WhatsAppBusinessMerge");
                            return transferType;
                        }
                }

                // Plain Business turns "WATransfer_Click" into "WABTransfer_Click" and
                // "Buy_WhatsAppTransfer" into "Buy_WhatsAppBusinessTransfer".
                transferType = transferType.Replace("WA", "WAB");
                transferType = transferType.Replace("WhatsApp", "WhatsAppBusiness");
                return transferType;
            }
            #endregion

            if (SocialAppsHelper.IsGBWhatsApp)
            {
                // GB turns "WATransfer_Click" into "GBTransfer_Click"; "WhatsApp" has no "WA"
                // token, so the second replace is not applied twice.
                transferType = transferType.Replace("WA", "GB");
                transferType = transferType.Replace("WhatsApp", "GBWhatsApp");
                return transferType;
            }

            // WhatsApp-to-merge transfers turn "WATransfer_Click" into "WAMergeTransfer_Click".
            // Unlike the Business branch, an action already containing "WAMerge" keeps it.
            if (SocialAppsHelper.CurrentTransferType == TransferType.AndroidWAToAndroidWAM || SocialAppsHelper.CurrentTransferType == TransferType.WAToAndroidWAM)
            {
                if (!transferType.Contains("WAMerge"))
                {
                    transferType = transferType.Replace("WA", "WAMerge");
                }
                transferType = transferType.Replace("WhatsApp", "WhatsAppMerge");
                return transferType;
            }

            // For apps other than WhatsApp, both tokens are replaced by
            // SocialAppsHelper.GetAppName(). When IsWhatsApp is true and no earlier branch
            // matched, the action is returned as received.
            if (!SocialAppsHelper.IsWhatsApp)
            {
                // In the LINE build, actions with neither token get the app name prefixed, so
                // "Restore_Click" becomes GetAppName() + "Restore_Click". The replacements on the
                // next lines then run on the prefixed text.
                if (CONST.IsLINETransferApp)
                {
                    if (!transferType.Contains("WhatsApp") && !transferType.Contains("WA"))
                    {
                        transferType = SocialAppsHelper.GetAppName() + transferType;
                    }
                }
                transferType = transferType.Replace("WhatsApp", SocialAppsHelper.GetAppName());
                transferType = transferType.Replace("WA", SocialAppsHelper.GetAppName());
            }
            return transferType;
        }

        /// <summary>
        /// For backup and restore functions it swaps only the "WATransfer_" prefix and skips the
        /// app-name rewrite entirely. For example "WATransfer_CheckAndroid" becomes
        /// "Backup_CheckAndroid", or GetAppName() + "Backup_CheckAndroid" in the LINE build. Any
        /// other function type falls through to ReplaceActionAppName.
        /// </summary>
        internal static string ReplaceActionFuncType(string transferType)
        {
            if (SocialAppsHelper.CurrentFunType == FunctionTypes.BackUpSocialApp)
            {
                return transferType.Replace("WATransfer_", CONST.IsLINETransferApp ? SocialAppsHelper.GetAppName() + "Backup_" : "Backup_");
            }
            if (SocialAppsHelper.CurrentFunType == FunctionTypes.RestoreSocialApp)
            {
                return transferType.Replace("WATransfer_", CONST.IsLINETransferApp ? SocialAppsHelper.GetAppName() + "Restore_" : "Restore_");
            }

            return ReplaceActionAppName(transferType);
        }

        /// <summary>
        /// Only the default category "WhatsAppTransfer" is remapped; any other value, including an
        /// empty one, is returned unchanged.
        /// </summary>
        internal static string GetCategory(string category = "WhatsAppTransfer")
        {
            if (category == "WhatsAppTransfer")
            {
                // The function type is tested before the transfer type, so a restore run during a
                // merge transfer still reports "Restore".
                if (SocialAppsHelper.CurrentFunType == FunctionTypes.RestoreSocialApp)
                {
                    return "Restore";
                }
                if (SocialAppsHelper.CurrentFunType == FunctionTypes.BackUpSocialApp)
                {
                    return "Backup";
                }
                // The four merge transfer types report "Merge"; any other transfer type reports
                // the app name followed by "Transfer".
                switch (SocialAppsHelper.CurrentTransferType)
                {
                    case TransferType.WAToAndroidWAM:
                    case TransferType.AndroidWAToAndroidWAM:
                    case TransferType.WAMToAndroidWAM:
                    case TransferType.AndroidWAMToAndroidWAM:
                        return "Merge";
                }

                string action = "Transfer";
                return SocialAppsHelper.GetAppName() + action;
            }

            return category;
        }

        /// <summary>
        /// Common sink for the asynchronous reports. It writes the event to the "GA" log4net
        /// logger, then queues it with the process ID, the short Dimension and the user's email,
        /// which is null when no user info is loaded. The category and action are sent exactly as
        /// passed, so any rewriting must happen in the callers.
        /// </summary>
        private static void ReportGA(string category, string action, string label)
        {
            try
            {
                GAlog.Debug($"GAHelper Report:category={category} ,action={action},label={label}");

                WeblogWrapper.Instance().GAReportAsyn(PIDHelper.Instance().GetPID(), category, action, label, Dimension, CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo?.email);

            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Sends a structured report built from three enums converted with ToReportValue. The
        /// labels dictionary is passed through as is, and NewDimension is used instead of
        /// Dimension. Exceptions are logged by message only.
        /// </summary>
        public static void CoreFuncReportAsyn(EnumCategoryType categoryType, EnumCoreFuncNameType funcNameType, EnumActionType actionType, Dictionary<string, string> labels, string label = "")
        {
            try
            {
                int pid = PIDHelper.Instance().GetPID();
                string category = categoryType.ToReportValue();
                string coreFuncName = funcNameType.ToReportValue();
                string action = actionType.ToReportValue();
                // Used only for the debug log line. Labels {a:1, b:2} produce "a":"1","b":"2",
                // which the log wraps in braces, and a null dictionary produces the text "null".
                // Keys and values are not escaped.
                string labelsJson = labels == null ? "null" : string.Join(",", labels.Select(kv => "\"" + kv.Key + "\":\"" + kv.Value + "\""));

                // The tripled braces in the interpolated string print one literal brace on each
                // side of labelsJson.
                GAlog.Debug($"GAHelper CoreFuncReportAsyn:pid={pid},category={category},coreFuncName={coreFuncName},action={action},labels={{{labelsJson}}},label={label},dimensions={NewDimension}");

                WeblogWrapper.Instance().CoreFuncReportAsyn(pid, coreFuncName, string.Empty, 0, category, action, labels, label, NewDimension, CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo?.email);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("CoreFuncReportAsyn exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Public asynchronous entry that skips every rewrite: category and action reach the sink
        /// exactly as given.
        /// </summary>
        public static void ReportGAAsyn(string category, string action, string label = "")
        {
            ReportGA(category, action, label);
        }

        /// <summary>
        /// Maps the point's category through GetCategory and its action through the IsReplace-aware
        /// rewrite. Under GB, BP104001 is reported with action "GBTransfer_Click" and category
        /// GetAppName() + "Transfer".
        /// </summary>
        public static void ReportGA(GABuryPoint bp, string label = "")
        {
            try
            {
                var _Category = GetCategory(bp.Category);
                var _Action = ReplaceActionAppName(bp);
                ReportGA(_Category, _Action, label);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Turns a transfer name into a fixed label and reports the point's category and action
        /// without GetCategory or any action rewriting. WhatsApp mappings are tried first; Business
        /// mappings apply only while no label has been chosen. Any unmatched name, including
        /// "WA_iCloudBackup" under Business, reports the label "Other".
        /// </summary>
        public static void ReportGA(string trasnfer, GABuryPoint bp)
        {
            try
            {
                string label = "";
                if (SocialAppsHelper.IsWhatsApp)
                {
                    if (trasnfer == "WATransfer_AtoiOS")
                    {
                        label = "WATransfer_Atoi";
                    }
                    if (trasnfer == "WABackupAndroid")
                    {
                        label = "WABackupAndroid";
                    }
                    if (trasnfer == "WA_iCloudBackup")
                    {
                        label = "WABackupICloud";
                    }
                    if (trasnfer == "WAMergeTransfer_AtoiOS")
                    {
                        label = "WAMerge_Atoi";
                    }
                    if (trasnfer == "WAMergeTransfer_iOStoA")
                    {
                        label = "WAMerge_itoA";
                    }
                }

                if (SocialAppsHelper.IsWhatsAppBusiness && string.IsNullOrEmpty(label))
                {
                    if (trasnfer == "WATransfer_AtoiOS")
                    {
                        label = "WABTransfer_Atoi";
                    }
                    if (trasnfer == "WABackupAndroid")
                    {
                        label = "WABBackupAndroid";
                    }
                    if (trasnfer == "WAMergeTransfer_AtoiOS")
                    {
                        label = "WABMerge_Atoi";
                    }
                    if (trasnfer == "WAMergeTransfer_iOStoA")
                    {
                        label = "WABMerge_itoA";
                    }
                }

                if (string.IsNullOrEmpty(label))
                {
                    label = "Other";
                }

                ReportGA(bp.Category, bp.Action, label);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Same as ReportGA(GABuryPoint) for the category, but the action goes through
        /// ReplaceActionFuncType, so IsReplace is ignored. In backup or restore mode
        /// "WATransfer_Type" becomes "Backup_Type" or "Restore_Type".
        /// </summary>
        public static void ReportFuncTypeGA(GABuryPoint bp, string label = "")
        {
            try
            {
                var _Category = GetCategory(bp.Category);
                var _Action = ReplaceActionFuncType(bp.Action);
                ReportGA(_Category, _Action, label);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds the action from a rewritten transfer prefix plus an unrewritten suffix, with the
        /// category always derived from the default through GetCategory(). Under GB, transferType
        /// "WATransfer_AtoiOS" with action "Pull" sends "GBTransfer_AtoiOS_Pull".
        /// </summary>
        public static void ReportTransferGA(string transferType, string action = "", string label = "")
        {
            try
            {
                // A null, empty or whitespace suffix sends only the rewritten transfer type, with
                // no trailing underscore.
                if (string.IsNullOrWhiteSpace(action))
                {
                    action = ReplaceActionAppName(transferType);
                }
                else
                {
                    action = ReplaceActionAppName(transferType) + "_" + action;
                }

                ReportGA(GetCategory(), action, label);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportTransferGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Takes the text after the last underscore of the point's action as the suffix, so the
        /// point's own category and prefix are discarded. "WATransfer_iOStoA_Upload" contributes
        /// "Upload"; an action without an underscore is used whole.
        /// </summary>
        public static void ReportTransferGA(string transferType, GABuryPoint bp, string label = "")
        {
            try
            {
                string[] sArray = bp.Action.Split('_');
                string last = sArray[sArray.GetUpperBound(0)];
                ReportTransferGA(transferType, last, label);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportTransferGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Drops everything up to and including the first underscore. "WATransfer_iOStoA_Upload"
        /// contributes "iOStoA_Upload". With no underscore, IndexOf returns -1 and Substring(0)
        /// keeps the whole action.
        /// </summary>
        public static void ReportTransferHeadGA(string transferType, GABuryPoint bp, string label = "")
        {
            try
            {
                int index = bp.Action.IndexOf("_");
                string action = bp.Action.Substring(index + 1);
                ReportTransferGA(transferType, action, label);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportTransferHeadGA exception:" + ex.Message);
            }
        }



        /// <summary>
        /// Synchronous variant that blocks on GAReport instead of queueing. It sends bp.Category
        /// without GetCategory and rewrites the action through the string overload, so IsReplace is
        /// ignored here. The rewrite is evaluated twice, once for the log line and once for the
        /// report.
        /// </summary>
        public static void SyncReportGA(GABuryPoint bp, string label = "")
        {
            try
            {
                GAlog.Debug($"GAHelper Report:category={bp.Category} ,action={ReplaceActionAppName(bp.Action)},label={label}");

                WeblogWrapper.Instance().GAReport(PIDHelper.Instance().GetPID(), bp.Category, ReplaceActionAppName(bp.Action), label, Dimension,CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo?.email);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ReportGA exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Asks the wrapper to end its reporting thread, passing 5 * 1000 (5000) as the timeout
        /// argument. Failures are logged with the full exception rather than being rethrown.
        /// </summary>
        internal static void Exit()
        {
            try
            {
                WeblogWrapper.Instance().TerminateGAThread(5 * 1000);
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog(nameof(Exit), ex);
            }
        }

        /// <summary>
        /// Returns the wrapper's buffered report total, or -1 when the loaded wrapper has no
        /// GABufferTotal method. Only MissingMethodException is handled; any other exception
        /// reaches the caller.
        /// </summary>
        internal static int GetGACount()
        {
            try
            {
                return WeblogWrapper.Instance().GABufferTotal();
            }
            catch (MissingMethodException)
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Plain data holder for one report point. IsReplace starts true, so a point opts out of the
    /// app-name rewrite only by setting it to false.
    /// </summary>
    public class GABuryPoint
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { set; get; }

        /// <summary>
        /// Category
        /// </summary>
        public string Category { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Action { set; get; }

        /// <summary>
        /// 是否替换
        /// </summary>
        public bool IsReplace { set; get; } = true;
    }
}
