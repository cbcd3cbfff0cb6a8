/*
 * Base for converters that render a message as text. ConvertMethod asks the virtual GetMessageText
 * for the string, which is empty here and overridden by subclasses. It then passes that string
 * through a HighLightConverter unless IsUseHighLightConverter is false. Conversion back is not
 * supported.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using TS.ControlLib.Converters;

namespace iCareFone4SocialApp.Converters
{
    public class MessageTextConverter : ConverterBase
    {
        protected HighLightConverter highLightConverter = new HighLightConverter();

        /// <summary>
        /// 数据搜索时是否使用高亮
        /// </summary>
        public bool IsUseHighLightConverter { get; set; } = true;
      
        protected override object ConvertMethod(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var text = GetMessageText(value);
            if (IsUseHighLightConverter)
                return highLightConverter.Convert(text, null, null, null);

            return text;
        }

        public virtual string GetMessageText(object value)
        {
            return string.Empty;
        }
        
        protected override object ConvertBackMethod(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
