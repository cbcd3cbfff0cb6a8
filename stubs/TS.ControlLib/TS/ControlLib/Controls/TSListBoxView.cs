// Stand-in for the maker's TS.ControlLib.Controls.TSListBoxView (not published): a ListBox over a list of
// items that it filters (Where), sorts (Sort) and shows; items that are ISelectableItem are ticked through
// their IsSelected, and ActionItemsSelectionChanged tells whether all (true), none (false) or some (null)
// of the shown items are ticked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TS.Foundation.Data;

namespace TS.ControlLib.Controls
{
    public class TSListBoxView : ListBox
    {
        private List<object> _all = new List<object>();
        private Func<object, bool> _filter;
        private Func<IEnumerable<object>, IEnumerable<object>> _order;

        /// <summary>
        /// A check box ticked in an item changes the state the list reports.
        /// </summary>
        public TSListBoxView()
        {
            AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => CheckSelected()));
            AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler((s, e) => CheckSelected()));
        }

        public event Action ActionUpdateListStarted;
        public event Action ActionUpdateListCompleted;
        public event Action ActionSearchCompleted;
        public event Action<bool?> ActionItemsSelectionChanged;

        public IEnumerable<object> ShowItems { get; private set; } = new List<object>();

        public new IEnumerable<ISelectableItem> SelectedItems
        {
            get { return ShowItems.OfType<ISelectableItem>().Where(i => i.IsSelected).ToList(); }
        }

        public void SetStyels(Style listStyle, Style itemStyle, DataTemplate itemTemplate, DataTemplateSelector templateSelector)
        {
            Style = listStyle;
            ItemContainerStyle = itemStyle;
            ItemTemplate = itemTemplate;
            ItemTemplateSelector = templateSelector;
        }

        public void LoadData(IEnumerable items)
        {
            ActionUpdateListStarted?.Invoke();
            _all = items == null ? new List<object>() : items.Cast<object>().ToList();
            _filter = null;
            Show();
            ActionUpdateListCompleted?.Invoke();
        }

        public void Where(Func<object, bool> predicate)
        {
            _filter = predicate;
            Show();
            ActionSearchCompleted?.Invoke();
        }

        public void Sort<TKey>(Func<object, TKey> keySelector, ListSortDirection direction)
        {
            _order = items => direction == ListSortDirection.Ascending ? items.OrderBy(keySelector) : items.OrderByDescending(keySelector);
            Show();
        }

        public void SelectAll(bool isSelected)
        {
            foreach (ISelectableItem item in ShowItems.OfType<ISelectableItem>())
            {
                item.IsSelected = isSelected;
            }
            // The items do not notify, so their check boxes are drawn again.
            Items.Refresh();
            CheckSelected();
        }

        public void CheckSelected()
        {
            List<ISelectableItem> items = ShowItems.OfType<ISelectableItem>().ToList();
            int selected = items.Count(i => i.IsSelected);
            ActionItemsSelectionChanged?.Invoke(selected == 0 ? false : selected == items.Count ? true : (bool?)null);
        }

        public void ScrollToFirst()
        {
            object first = ShowItems.FirstOrDefault();
            if (first != null)
            {
                ScrollIntoView(first);
            }
        }

        public void ScrollToFirstItem(Func<object, bool> predicate)
        {
            object first = ShowItems.FirstOrDefault(predicate);
            if (first != null)
            {
                ScrollIntoView(first);
            }
        }

        private void Show()
        {
            IEnumerable<object> items = _filter == null ? _all : _all.Where(_filter);
            ShowItems = (_order == null ? items : _order(items)).ToList();
            ItemsSource = ShowItems;
        }
    }
}
