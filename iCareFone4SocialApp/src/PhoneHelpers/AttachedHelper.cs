/*
 * Registers TagEx, an attached property that holds any object, with GetTagEx and SetTagEx as its
 * accessors. Because the property inherits, each descendant without its own value sees a value set
 * on a container. AffectsRender makes any change request a new render.
 */
using System.Windows;

namespace iCareFone4SocialApp.PhoneHelpers
{
    /// <summary>
    /// 附加属性帮助类
    /// </summary>
    public class AttachedHelper
    {
        /// 和WPF标准的Tag一样，可以在这里附加任何自己需要的数据
        public static readonly DependencyProperty TagExProperty =
              DependencyProperty.RegisterAttached("TagEx", typeof(object), typeof(AttachedHelper),
                               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static object GetTagEx(DependencyObject obj)
        {
            return obj.GetValue(TagExProperty);
        }

        public static void SetTagEx(DependencyObject obj, object value)
        {
            obj.SetValue(TagExProperty, value);
        }
    }
}
