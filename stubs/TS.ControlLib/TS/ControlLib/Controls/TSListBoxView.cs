// Stand-in for the maker's TS.ControlLib.Controls.TSListBoxView (not published): a ListBox of selectable items
// (ISelectableItem) that the backup viewer's lists load, filter (Where), sort (Sort) and select (SelectAll,
// SelectedItems). It reports the start and end of each load, the end of a search, and after each check box
// in an item changes whether all (true), none (false) or some (null) of the shown items are selected.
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
        private List<object> _items = new List<object>();

        private Func<object, bool> _filter = x => true;

        public TSListBoxView()
        {
            AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => CheckSelected()));
            AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler((s, e) => CheckSelected()));
        }

        public event Action ActionUpdateListStarted;

        public event Action ActionUpdateListCompleted;

        public event Action ActionSearchCompleted;

        public event Action<bool?> ActionItemsSelectionChanged;

        /// <summary>The items the filter lets through, in their order.</summary>
        public IEnumerable<object> ShowItems
        {
            get { return _items.Where(_filter).ToList(); }
        }

        /// <summary>The loaded items that are selected.</summary>
        public new IEnumerable<ISelectableItem> SelectedItems
        {
            get { return _items.OfType<ISelectableItem>().Where(x => x.IsSelected).ToList(); }
        }

        public void SetStyels(Style listStyle, Style itemStyle, DataTemplate itemTemplate, DataTemplateSelector templateSelector)
        {
            Style = listStyle;
            ItemContainerStyle = itemStyle;
            ItemTemplate = itemTemplate;
            ItemTemplateSelector = templateSelector;
        }

        /// <summary>Shows these items (none for null) through the current filter.</summary>
        public void LoadData(IEnumerable items)
        {
            ActionUpdateListStarted?.Invoke();
            _items = items == null ? new List<object>() : items.Cast<object>().ToList();
            Show();
            ActionUpdateListCompleted?.Invoke();
            CheckSelected();
        }

        public void Where(Func<object, bool> filter)
        {
            _filter = filter ?? (x => true);
            Show();
            ActionSearchCompleted?.Invoke();
            CheckSelected();
        }

        public void Sort<TKey>(Func<object, TKey> key, ListSortDirection direction)
        {
            _items = (direction == ListSortDirection.Ascending ? _items.OrderBy(key) : _items.OrderByDescending(key)).ToList();
            Show();
        }

        /// <summary>Selects or clears the shown items.</summary>
        public void SelectAll(bool isSelected)
        {
            foreach (ISelectableItem item in ShowItems.OfType<ISelectableItem>())
            {
                item.IsSelected = isSelected;
            }
            Items.Refresh();
            CheckSelected();
        }

        public void CheckSelected()
        {
            List<ISelectableItem> shown = ShowItems.OfType<ISelectableItem>().ToList();
            int selected = shown.Count(x => x.IsSelected);
            ActionItemsSelectionChanged?.Invoke(selected == 0 ? false : selected == shown.Count ? true : (bool?)null);
        }

        public void ScrollToFirst()
        {
            ScrollToFirstItem(x => true);
        }

        public void ScrollToFirstItem(Func<object, bool> match)
        {
            object first = ShowItems.FirstOrDefault(match);
            if (first != null)
            {
                ScrollIntoView(first);
            }
        }

        private void Show()
        {
            ItemsSource = ShowItems;
        }
    }
}
