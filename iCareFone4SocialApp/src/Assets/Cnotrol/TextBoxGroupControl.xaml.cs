/*
 * Lets the user enter a 64-character hexadecimal key split over a group of text boxes, four
 * characters each, and read it back as one string. The constructor collects the TextBoxes under
 * grid_tbs in visual-tree order and adds a paste handler to the sixteen named boxes. That list
 * order decides both how a pasted key is split and how GetKeyCode joins it. The key handlers block
 * non-hex input, spaces and Ctrl+Z, and move focus forward after four characters and back on
 * Backspace. PreviewKeyDown raises IsOnpaste for Ctrl+V, and OnPaste raises IsOnpasteSucceed for
 * an accepted paste; TextChanged reads both flags.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace iCareFone4SocialApp.Assets.Cnotrol
{
    /// <summary>
    /// TextBoxGroupControl.xaml 的交互逻辑
    /// </summary>
    public partial class TextBoxGroupControl : UserControl, IComponentConnector
    {
        //TextBox组
        private List<TextBox> _ListTextBoxs = new List<TextBox>();
        //判断是否执行等于64位代码前其中有不符合规定的代码
        private bool IsOnpasteSucceed;
        //判断是否粘贴代码 
        private bool IsOnpaste;

        /// <summary>
        /// Reused requests that move focus to the previous or next element in tab order, for
        /// Backspace at a box start and for auto-advance.
        /// </summary>
        private TraversalRequest PreviousTR = new TraversalRequest(FocusNavigationDirection.Previous);
        private TraversalRequest NextTR = new TraversalRequest(FocusNavigationDirection.Next);
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextBoxGroupControl()
        {
            // Must run first: it creates grid_tbs and the named boxes that the lines below use.
            InitializeComponent();
            //系统自动获取组件中所有的TextBox
            _ListTextBoxs = this.GetChildObjects<TextBox>(grid_tbs, false);
            //token控件限制粘贴内容
            DataObject.AddPastingHandler(textbox_1, OnPaste);
            DataObject.AddPastingHandler(textbox_2, OnPaste);
            DataObject.AddPastingHandler(textbox_3, OnPaste);
            DataObject.AddPastingHandler(textbox_4, OnPaste);
            DataObject.AddPastingHandler(textbox_5, OnPaste);
            DataObject.AddPastingHandler(textbox_6, OnPaste);
            DataObject.AddPastingHandler(textbox_7, OnPaste);
            DataObject.AddPastingHandler(textbox_8, OnPaste);
            DataObject.AddPastingHandler(textbox_9, OnPaste);
            DataObject.AddPastingHandler(textbox_10, OnPaste);
            DataObject.AddPastingHandler(textbox_11, OnPaste);
            DataObject.AddPastingHandler(textbox_12, OnPaste);
            DataObject.AddPastingHandler(textbox_13, OnPaste);
            DataObject.AddPastingHandler(textbox_14, OnPaste);
            DataObject.AddPastingHandler(textbox_15, OnPaste);
            DataObject.AddPastingHandler(textbox_16, OnPaste);
            //设置第一个输入框获得焦点
            Helpers.AppViewHelper.SetFocus(textbox_1, 1500);
        }

        #region 过滤器

        /// <summary>
        /// 粘贴触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            //判断是否为粘贴数据
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
                return;

            //获取粘贴数据
            string text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            //判断复制内容是否为空或不是合法规格字符串
            if (string.IsNullOrWhiteSpace(text) || !Regex.IsMatch(text, @"^[A-Fa-f0-9]{64,64}"))
            {
                // Rejects blank text and text that does not start with 64 hex characters. The
                // pattern runs before Trim, so leading spaces fail it, and it has no end anchor,
                // so longer text passes it.
                e.Handled = true;
                return;
            }
            // Tells Textbox_TextChanged that a paste was accepted; without this flag a Ctrl+V
            // paste empties the box.
            IsOnpasteSucceed = true;
            text = text.Trim();

            //判断是否粘贴token并粘贴值
            if (text.Length == 64 && _ListTextBoxs.Count == 16)
            {
                // Runs only when the trimmed text is exactly 64 characters and there are 16 boxes.
                // Box n gets characters n*4 to n*4+3, so box 0 takes 0–3 and box 15 takes 60–63.
                for (int n = 0; n < _ListTextBoxs.Count; n++)
                {
                    //解绑事件
                    _ListTextBoxs[n].TextChanged -= Textbox_TextChanged;
                    // The handler is detached around this assignment so that filling a box does
                    // not trigger the auto-advance focus move.
                    _ListTextBoxs[n].Text = text.Substring(n * 4, 4);
                    _ListTextBoxs[n].TextChanged += Textbox_TextChanged;
                }
                textbox_16.Focus();
            }
        }
        /// <summary>
        /// 验证输入字符是否符合规定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtDecryptKey_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text that holds any character outside 0-9, a-f and A-F is blocked.
            e.Handled = !Regex.IsMatch(e.Text, "^[A-Fa-f0-9]+$");
        }
        /// <summary>
        /// 文本框的Text改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            // For a Ctrl+V paste the hex check and auto-advance are skipped; the box is emptied
            // only if IsOnpasteSucceed was never set.
            if (IsOnpaste)   //判断是否为粘贴代码
            {
                if (!IsOnpasteSucceed)  //判断不合法的粘贴代码
                {
                    txt.Text = "";
                    IsOnpasteSucceed = false;
                }
                return;
            }

            // An empty box also fails this pattern, because + needs at least one character.
            if (!Regex.IsMatch(txt.Text, "^[A-Fa-f0-9]+$"))   //输入是否符合规定
            {
                txt.Text = "";
                e.Handled = true;
                return;
            }
            // Four or more characters move focus on, except in the box whose Uid is textbox_Last.
            if (txt.Text.Length > 3)
            {
                if (txt.Uid != "textbox_Last")  //当输入超过3前往，向右走
                    txt.MoveFocus(NextTR);
            }
        }

        /// <summary>
        /// 文本框的按键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (e.Key == Key.Space)     //禁用空格符
            {
                e.Handled = true;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.Z)    //禁用Ctrl+Z按键
            {
                e.Handled = true;
            }
            //设置IsOnpaste的判断条件
            this.IsOnpaste = false;
            // IsOnpaste is cleared on each key press in a box and set only for Ctrl+V, so it
            // reflects the latest key alone.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.V)
            {
                this.IsOnpaste = true;
            }

            // Backspace with no selection and the caret at 0 jumps to the previous box, except
            // from the box whose Uid is textbox_First.
            if (e.Key == Key.Back && txt.SelectionLength <= 0 && txt.Uid != "textbox_First" && txt.SelectionStart == 0)   //当输入为回退键，且光标在0前往，向左走
            {
                txt.MoveFocus(PreviousTR);
            }
        }

        /// <summary>
        /// 文本框的获得焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            var txt = sender as TextBox;
            if (!string.IsNullOrWhiteSpace(txt.Text))
            {
                // Puts the caret after any existing text, so the next Backspace deletes the last
                // character instead of jumping again.
                txt.SelectionStart = txt.Text.Length;
            }
        }
        #endregion

        #region 函数
        /// <summary>
        /// 获得下级的元素
        /// </summary>
        /// <typeparam name="TextBox"></typeparam>
        /// <param name="obj"></param>
        /// <param name="isAll"></param>
        /// <returns></returns>
        public List<TextBox> GetChildObjects<TextBox>(DependencyObject obj, bool isAll = false) where TextBox : FrameworkElement
        {
            DependencyObject child = null;
            List<TextBox> childList = new List<TextBox>();
            // Depth-first walk: each match is added before its descendants. The type parameter
            // named TextBox hides the control type and stands for any FrameworkElement.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is TextBox)
                {
                    childList.Add(child as TextBox);
                }
                // Passing false for isAll means recurse; the recursive call keeps the default, so
                // every deeper level recurses too.
                if (!isAll)
                {
                    childList.AddRange(GetChildObjects<TextBox>(child));
                }
            }
            return childList;
        }
        /// <summary>
        /// 获取密匙串
        /// </summary>
        /// <returns></returns>
        public string GetKeyCode()
        {
            string decryptKey = "";
            foreach (var txt in _ListTextBoxs)
            {
                // Empty boxes add nothing, so an unfinished entry yields fewer than 64 characters.
                decryptKey += txt.Text.Trim();
            }
            return decryptKey;
        }
        #endregion
    }
}
