/*
 * Defines a content control for one step in a step bar, with a string Number dependency property
 * so the step number can be bound or styled. The static constructor registers the property and
 * points the default style key at this type, so a theme style keyed to StepBarItem applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.TransferPhone.StepBar
{
    public class StepBarItem : ContentControl
    {
        public static readonly DependencyProperty NumberProperty;

        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        static StepBarItem()
        {
            // No metadata is given, so Number defaults to null until it is set.
            NumberProperty = DependencyProperty.Register("Number", typeof(string), typeof(StepBarItem));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StepBarItem), new FrameworkPropertyMetadata(typeof(StepBarItem)));
        }
    }
}
