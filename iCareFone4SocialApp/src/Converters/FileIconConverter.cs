/*
 * Picks a file-type icon for a file name. The text after the last dot, lower-cased, is matched
 * against groups of document, spreadsheet, slide, PDF, text, torrent, markdown, audio and video
 * extensions, and each group maps to one image under the analysisImg pack resource folder. Null
 * values and unmatched extensions get the generic file1x.png icon, and conversion back is not
 * supported.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class FileIconConverter : ConverterBase
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This generic icon is kept when the value is null or its extension matches no case
            // below.
            string str = "file1x.png";

            if (value != null) //避免偶然情况 _strFileName无值的情况
            {
                // Lower-casing first makes the matching case-insensitive, so Report.DOCX still
                // selects word.png.
                string[] typeArr = value.ToString().ToLower().Split('.');
                // GetUpperBound(0) is the last index, so only the final segment counts. For
                // example, archive.tar.gz yields gz and falls to the default. A name with no dot
                // is matched as a whole, so a file literally named pdf still gets pdf.png.
                string type = typeArr[typeArr.GetUpperBound(0)];
                #region 图标分类
                //文档类：doc；docx；pages.       表格类：xls；xlsx ；numbers.     幻灯片：ppt；pptx；key.  pdf类：pdf.   txt类：txt。rtf。
                //bt文件   bt; bt种子.         markdown    md.
                //视频类：mov；mp4；avi；flv；m4v；mkv；rmvb；wmv；3gp；mpe；mpeg；mts；ts；webm.
                //音频类：wav；mp3；wma；ogg；ape；mid；acc；ac3；amr；m4r；m4a；m4b；flac；aiff；opus；caf；aud
                #endregion

                switch (type)
                {
                    case "doc":
                    case "docx":
                    case "pages":
                        {// Word
                            str = "word.png";
                            break;
                        }
                    case "xls":
                    case "xlsx":
                    case "numbers":
                        {// Excel
                            str = "excel.png";
                            break;
                        }
                    case "ppt":
                    case "pptx":
                    case "key":
                        {// PPT
                            str = "ppt.png";
                            break;
                        }
                    case "pdf":
                        {// PDF
                            str = "pdf.png";
                            break;
                        }
                    case "txt":
                    case "rtf":
                        {// Text
                            // Plain and rich text share one icon, whose file name is tex.png.
                            str = "tex.png";
                            break;
                        }
                    case "bt":
                    // A literal non-ASCII extension is listed next to bt, so both map to bt.png;
                    // ToLower leaves it unchanged.
                    case "bt种子":
                        {// t
                            str = "bt.png";
                            break;
                        }
                    case "md":
                        {// t
                            str = "md.png";
                            break;
                        }
                    case "wav":
                    case "mp3":
                    case "wma":
                    case "ogg":
                    case "ape":
                    case "mid":
                    case "acc":
                    case "ac3":
                    case "amr":
                    case "m4r":
                    case "m4a":
                    case "m4b":
                    case "flac":
                    case "aiff":
                    case "opus":
                    case "caf":
                    case "aud":
                        {// Music
                            str = "music.png";
                            break;
                        }
                    case "mov":
                    case "mp4":
                    case "avi":
                    case "flv":
                    case "m4v":
                    case "mkv":
                    case "rmvb":
                    case "wmv":
                    case "3gp":
                    case "mpe":
                    case "mpeg":
                    case "mts":
                    // Because the last segment alone decides, any name ending in .ts gets the
                    // video icon.
                    case "ts":
                    case "webm":
                        {// Video
                            str = "video.png";
                            break;
                        }
                    default:
                        break;
                }
            }

            // A new BitmapImage is built on every call. The chosen name is appended to a fixed
            // pack URI, so music.png resolves to .../Assets/images/analysisImg/music.png in the
            // iCareFone.View.Common assembly.
            return new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/analysisImg/" + str, UriKind.RelativeOrAbsolute));
        }
        protected override object ConvertBackMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
