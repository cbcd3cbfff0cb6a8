using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.GifImage
{
    /// <summary>
    /// The image of the debug-help dialogs.
    /// </summary>
    public class ExImage : Image
    {
    }
}
