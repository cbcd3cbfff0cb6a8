/*
 * Describes selectable languages for the settings menu and keeps a two-way map between culture
 * names such as "ja-JP" and short flags such as "ja". LanguageFlagMap pairs a parent flag with a
 * child flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ICareFone.Logic;

namespace iCareFone4SocialApp
{
    /// <summary>
    /// 提示语言 信息
    /// </summary>
    public class LanguageInfo
    {
        /// <summary>
        /// Each of these culture names is also a key in DicLangFileNameToFlags.
        /// </summary>
        public const string LANGUAGE_AR = "ar-AE";
        public const string LANGUAGE_ZHCN = "zh-CN";
        public const string LANGUAGE_ZHTW = "zh-TW";
        public const string LANGUAGE_JP = "ja-JP";
        public const string LANGUAGE_EN = "en-US";
        public const string LANGUAGE_RU = "ru-RU";
        public const string LANGUAGE_FR = "fr-FR";
        public const string LANGUAGE_MS = "ms-MY";
        /// <summary>
        /// Most flags equal the culture's language prefix. The exceptions are "ms-MY", which maps
        /// to "my", and the two Chinese cultures, which map to "zhcn" and "zhtw".
        /// </summary>
        public static readonly Dictionary<string, string> DicLangFileNameToFlags = new Dictionary<string, string>(){
            {"ar-AE","ar"},
            {"de-DE","de"},
            {"en-US","en"},
            {"es-ES","es"},
            {"fr-FR","fr"},
            {"id-ID","id"},
            {"it-IT","it"},
            {"ja-JP","ja"},
            {"ko-KP","ko"},
            {"ms-MY","my"},
            {"nl-NL","nl"},
            {"pt-PT","pt"},
            {"ru-RU","ru"},
            {"th-TH","th"},
            {"tr-TR","tr"},
            {"zh-CN","zhcn"},
            {"zh-TW","zhtw"},
            };
        /// <summary>
        /// Inverse map built at type initialization, for example "zhtw" maps back to "zh-TW".
        /// ToDictionary throws on a repeated flag, so every flag value above must stay unique.
        /// </summary>
        public static readonly Dictionary<string, string> DicLangFlagToFileName = DicLangFileNameToFlags.ToDictionary(o => o.Value, o => o.Key);
        /// <summary>
        /// 用于在设置菜单里显示
        /// </summary>
        public string Header { get; set; }
        /// <summary>
        /// 语言对应的标示
        /// </summary>
        public string Flag { get; set; }
        /// <summary>
        /// 语言 对应的区域信息
        /// </summary>
        public System.Globalization.CultureInfo Info { get; set; }
        /// <summary>
        /// 对应选择语言导出文件
        /// </summary>
        public string Resource { get; set; }
    }
    public class LanguageFlagMap
    {
       
        /// <summary>
        /// Leaves both flags null until they are set.
        /// </summary>
        public LanguageFlagMap()
        {
           
        }
        /// <summary>
        /// Stores the two flags exactly as given, with no check against the language maps.
        /// </summary>
        public LanguageFlagMap(string parentFlag, string childFlag)
        {
            ParentFlag = parentFlag;
            ChildFlag = childFlag;
        }
        /// <summary>
        /// 语言父项 对应标示
        /// </summary>
        public string ParentFlag { get; set; }
        /// <summary>
        /// 语言子项 对应标示
        /// </summary>
        public string ChildFlag { get; set; }
    }
}
