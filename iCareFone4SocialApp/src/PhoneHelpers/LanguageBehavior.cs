/*
 * Keeps one text property of the attached element current with the language. On attach it picks
 * that property by control type and subscribes to the language service's change event. Each change
 * re-reads the property's binding so its converter runs again.
 */
using iCareFone4SocialApp.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using TS.MvvmLight.Common;
using TS.MvvmLight.Common.Controls;
using TS.MvvmLight.Interactivity;

namespace iCareFone4SocialApp.PhoneHelpers
{
    public class LanguageBehavior : Behavior<FrameworkElement>
    {
        private FrameworkElement _hostingControl;
        private DependencyProperty _hostingControlDependencyProperty;

        protected override void OnAttached()
        {
            base.OnAttached();

            this._hostingControl = AssociatedObject;

            this._InitHostingControl();

            //订阅语言改变事件
            AppViewHelper.LanguageService.LanguageChangedEvent += LanguageService_LanguageChangedEvent;
        }

        void LanguageService_LanguageChangedEvent(object sender, EventArgs e)
        {
            if (this._hostingControlDependencyProperty != null)
            {
                var bindExpression = this._hostingControl.GetBindingExpression(this._hostingControlDependencyProperty);
                // GetBindingExpression returns null when the property holds plain text instead of
                // a binding, hence the null-conditional call.
                bindExpression?.UpdateTarget();
            }
        }


        /// <summary>
        /// The event holds a reference to this handler; without removal, the behavior and its
        /// control stay reachable.
        /// </summary>
        protected override void OnDetaching()
        {
            //退订语言改变事件
            AppViewHelper.LanguageService.LanguageChangedEvent -= LanguageService_LanguageChangedEvent;

            base.OnDetaching();
        }

        private void _InitHostingControl()
        {
            // The first matching case wins, so the specific control types stay ahead of TextBlock.
            // Other types leave the property null, and the handler then does nothing.
            switch (this._hostingControl)
            {
                case KeywordTextBlock _:
                    _hostingControlDependencyProperty = KeywordTextBlock.TextProperty;
                    break;

                case TS.ControlLib.Controls.TSBBCodeBlock _:
                    _hostingControlDependencyProperty = TS.ControlLib.Controls.TSBBCodeBlock.BBCodeProperty;
                    break;


                case TextBlock _:
                    _hostingControlDependencyProperty = TextBlock.TextProperty;
                    break;
            }
        }
    }
}
