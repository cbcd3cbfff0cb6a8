/*
 * Picks the feedback dialog's content template from the current feedback step, looking each
 * template up by key in the resources of the enclosing FeedbackDialog.
 */
using System.Windows;
using System.Windows.Controls;
using TS.UI.Presentations;

namespace SystemRepair.Dialogs
{
    public class FeedbackViewTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 选择DataTemplate。
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Without an item or a container there is nothing to map, so the base selector
            // decides.
            if (item == null || container == null)
            {
                return base.SelectTemplate(item, container);
            }

            // The templates live in the dialog's resources, so a container outside a
            // FeedbackDialog falls back to the base selector.
            FeedbackDialog dialog = VisualTreeHelperEx.GetParentObject<FeedbackDialog>(container);
            if (dialog == null)
            {
                return base.SelectTemplate(item, container);
            }

            string key = null;
            // A step not listed here leaves key null.
            switch ((FeedbackStep)item)
            {
                case FeedbackStep.Input:
                    key = "Template.Feedback.Input";
                    break;
                case FeedbackStep.Sending:
                    key = "Template.Feedback.Sending";
                    break;
                case FeedbackStep.Succeed:
                    key = "Template.Feedback.Succeed";
                    break;
                case FeedbackStep.Failed:
                    key = "Template.Feedback.Failed";
                    break;
            }

            // 如果key非法，返回null，则显示默认状态
            DataTemplate template = null;
            // A failed lookup throws; the exception is swallowed, so template keeps its null
            // value.
            try
            {
                template = (DataTemplate)dialog.FindResource(key);
            }
            catch { } // 忽略异常，使用当前值赋给template

            return template;
        }
    }
}
