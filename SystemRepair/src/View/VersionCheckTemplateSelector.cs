/*
 * Chooses a data template for a firmware query state by looking up a keyed resource from the
 * nearest ContentControl ancestor of the container, and falls back to the base selector when there
 * is no item, no container or no such ancestor.
 */
using System.Windows.Controls;
using TS.UI.Presentations;
using System.Windows;
using SystemRepair.ViewModel;
using TS.Service;
using SystemRepair.Dialogs;

namespace SystemRepair.View
{
    public class VersionCheckTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            System.Windows.DataTemplate result = null;
            if (item == null || container == null)
            {
                result = base.SelectTemplate(item, container);
                return result;
            }

            // FindResource searches upward from this ancestor, so the templates can live in its
            // resources or in any higher ones.
            var ccParent = VisualTreeHelperEx.GetParentObject<ContentControl>(container);
            if (ccParent == null)
            {
                result = base.SelectTemplate(item, container);
                return result;
            }

            // The item must be a boxed FirmwareInfoState; any other type throws an invalid cast
            // here.
            var state = (FirmwareInfoState)item;
            // States other than the three listed leave keyName null.
            string keyName = null;
            switch (state)
            {
                case FirmwareInfoState.Querying:
                    keyName = "Template.Check.Querying";
                    break;
                case FirmwareInfoState.Normal:
                    keyName = "Template.Check.Normal";
                    break;
                case FirmwareInfoState.Failed:
                    keyName = "Template.Check.Failed";
                    break;
            }

            // A null or unknown key makes FindResource throw; the catch swallows it and null is
            // returned.
            try
            {
                result = (DataTemplate)ccParent.FindResource(keyName);
            }
            catch
            {
            }

            return result;
        }
    }
}
