/*
 * Turns device error codes into display text and works out selection state for collections of
 * ISelectableItem. ConvertErrorCode names a code through EnumDeviceErrorType; when that enum has
 * no name for it, the code is either named through the Android backup error enum or returned as
 * the bare number. The private CheckItemsAllSelected counts matches with a predicate, and the two
 * public overloads only supply that predicate. SelectAll and CheckItemsSelectedSize act on the
 * same items that those checks read.
 */
using ICareFone.Logic.Enums;
using ICareFone.ViewModel.VMDataModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// APP接收的所有枚举值都是DeviceCommException中定义的EnumDeviceErrorType的子集，
    /// 现在部分枚举值未定义。APP将作为全局变量展示，此类提供解释功能。
    /// </summary>
    public class AppHelper
    {
        /// <summary>
        /// 异常码Int32值转换为对应的字符串
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static string ConvertErrorCode(int error, bool isAndroid = false)
        {
            try
            {
                var iosError = (EnumDeviceErrorType)error;
                var retValue = iosError.ToString();
                int aError;
                // An int with no named member still casts to the enum, and its ToString then gives
                // digits, which is what this TryParse detects. Example: a named code 3 becomes
                // "EnumDeviceErrorType.<name>". An unnamed one stays "3" unless isAndroid is set,
                // in which case it is named through BackupRestoreErrorType instead.
                if (int.TryParse(retValue, out aError))
                {
                   if(isAndroid)
                       retValue = ((TS.Foundation.Data.AndroidBackup.BackupRestoreErrorType)aError).ToString();
                }
                else
                {
                    retValue = string.Format("EnumDeviceErrorType.{0}", retValue);
                }
                return retValue;
            }
            catch
            {
                // Any exception while naming the code falls back to the plain number.
                return error.ToString();
            }
        }

        private static bool? CheckItemsAllSelected(IEnumerable<TS.Foundation.Data.ISelectableItem> items, Func<TS.Foundation.Data.ISelectableItem, bool> predicate, out int selectedCount)
        {
            // Three-state result: false when items is null or none match, null when some match,
            // true when every item matches. Example: 3 items with 2 selected give null and
            // selectedCount 2; an empty sequence gives false, not true.
            selectedCount = 0;
            bool? isSelected = false;
            if (items != null)
            {
                selectedCount = items.Count(predicate);
                if (selectedCount > 0)
                {
                    isSelected = null;
                    if (selectedCount == items.Count())
                        isSelected = true;
                }
            }
            return isSelected;

        }

        public static bool? CheckItemsAllSelected(IEnumerable<TS.Foundation.Data.ISelectableItem> items, out int selectedCount)
        {
            return CheckItemsAllSelected(items, x => (x != null) && x.IsSelected, out selectedCount);
        }
        public static bool? CheckSelectNullableItemsAllSelected(IEnumerable<TS.Foundation.Data.ISelectableItem> items, out int selectedCount)
        {
            // Expects each item to be a SelectNullableItemBase; only an IsSelected equal to true
            // counts.
            return CheckItemsAllSelected(items, x => (x as SelectNullableItemBase).IsSelected == true, out selectedCount);
        }

        public static long CheckItemsSelectedSize(IEnumerable<TS.Foundation.Data.ISelectableItem> items,bool isAll=false)
        {
            long totalSize = 0;
            if (items != null)
            {
                // The | binds before ?:, so an item counts when it is selected or when isAll is
                // set; each item is read as a SelectableItemBase for its FileSize. Example: sizes
                // 100 (selected) and 200 (not selected) sum to 100, or to 300 with isAll.
                totalSize = items.Sum(x => x.IsSelected | isAll ? (x as SelectableItemBase).FileSize : 0);
            }
            return totalSize;
        }

        public static void SelectAll(IEnumerable<TS.Foundation.Data.ISelectableItem> items, bool isSelected)
        {
            if (items == null || items.Count() < 1)
                return;
            if (items != null && items.Count() > 0)
            {
                List<TS.Foundation.Data.ISelectableItem> listItems = null;
                try
                {
                    // Works on a copy so the loop sees a fixed list; if enumerating fails, the
                    // error is logged and no item is changed.
                    listItems = items.ToList();
                }
                catch (Exception ex)
                {
                    TS.Foundation.Helper.LoggerHelper.Error("AppHelper.SelectAll", ex);
                }

                if (listItems == null)
                    return;
                for (int i = 0; i < listItems.Count; i++)
                {
                    var item = listItems[i];
                    if (item == null)
                        continue;
                    // Items of this type are set through that type's own IsSelected member rather
                    // than the interface's.
                    var selectItem = item as SelectNullableItemBase;
                    if (selectItem == null)
                        item.IsSelected = isSelected;
                    else
                        selectItem.IsSelected = isSelected;
                }
            }
        }
    }
}
