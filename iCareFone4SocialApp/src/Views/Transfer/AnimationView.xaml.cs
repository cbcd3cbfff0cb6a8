/*
 * Shows the transfer animation screen. When the view loads, it picks a background image and its
 * size from the current function type, then points the GIF control at its animation file.
 * GetSinGeometry builds a frozen wavy path that a caller can use as a motion or drawing path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewModels;
using iCareFone4SocialApp.Helpers;
using TS.ControlLib.Helpers;
using TS.Common.Helper;
using TS.Foundation.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Data;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// Interaction logic for AnimationView.xaml
    /// </summary>
    public partial class AnimationView : ViewsBase
    {
        /// <summary>
        /// The base ViewsBase constructor runs first and registers its own Loaded handler, so on
        /// load the base registration and its OnViewLoad hook run before AnimationView_Loaded.
        /// </summary>
        public AnimationView()
        {
            InitializeComponent();
            this.Loaded += AnimationView_Loaded;          
        }

        private void AnimationView_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the Transfer function type gets the first background at 542 pixels wide; every
            // other type gets the second at 528. Both keep the same height and the same GIF
            // margin.
            if (SocialAppsHelper.CurrentFunType == FunctionTypes.Transfer)
            {
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/a-底图.png", UriKind.RelativeOrAbsolute));
                img.Width = 542;
                img.Height = 361;
                imgGif.Margin = new Thickness(0, 100, 0, 0);
            }
            else
            {
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/b-底图.png", UriKind.RelativeOrAbsolute));
                img.Width = 528;
                img.Height = 361;
                imgGif.Margin = new Thickness(0, 100, 0, 0);
            }

            imgGif.FilePath = "Assets/images/Animation/2.gif";

        }

        /// <summary>
        /// Each point's y is the loop value i, and x is 150 plus 50 times the sine of i read as
        /// degrees. For example, i=90 gives (200, 90) and i=270 gives (100, 270). dy is the
        /// vertical step and must be positive for the loop to advance past 500.
        /// </summary>
        public StreamGeometry GetSinGeometry(int dx,int dy)
        {
            StreamGeometry geo = new StreamGeometry();
            using (StreamGeometryContext geoContext = geo.Open())
            {
                int middle = 150;
                double start = 0;
                // The start point (150, 0) matches the i=0 sample, since sin 0 is 0. The figure is
                // neither filled nor closed, so it stays an open line.
                geoContext.BeginFigure(new Point(middle, start), false, false);
                for (int i = 0; i < 500; i += dy)
                {
                    var x = middle + 50 * Math.Sin(i * Math.PI / 180);
                    geoContext.LineTo(new Point(x, i), true, true);
                }
            }
            // Freezing makes the geometry read-only, which lets it be shared across threads and
            // reused.
            geo.Freeze();
            return geo;
        }
    }
}
