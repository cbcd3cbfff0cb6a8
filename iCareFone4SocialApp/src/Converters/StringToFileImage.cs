/*
 * Supplies a photo image in iCareFone.View.Common as the default image for StringToImageConverter.
 */
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class StringToFileImage : StringToImageConverter
    {
        protected override string GetDefaultImage()
        {
            return "pack://application:,,,/iCareFone.View.Common;component/Assets/images/analysisImg/photo@2x.png";
        }
    }
}
