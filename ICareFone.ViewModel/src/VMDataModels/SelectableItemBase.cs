/*
 * Base classes for selectable list entries. The first has a bool selection flag, a settable size,
 * and helpers that format a size and extract an upper-case file extension. The second variant
 * makes the selection tri-state.
 */
using System;
using System.Runtime.Serialization;

using TS.Common.Helper;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.VMDataModels
{
    public class SelectableItemBase: BaseModel, ISelectableItem
    {
        /// <summary>
        /// FileSize returns this value until it is set; subclasses that override FileSize do not
        /// read it.
        /// </summary>
        private long _size = 0x400;
        private bool _isSelected;
        [IgnoreDataMember]
        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                this._isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public virtual long FileSize
        {
            get { return this._size; }
            set
            {
                this._size = value;
                this.OnPropertyChanged("FileSize");
            }
        }

        protected string FormattedSize(Double size)
        {
            return StorageExtension.ToStorage(size);
        }

        protected string GetExtent(string filename)
        {
            string extent = null;
            if (!string.IsNullOrWhiteSpace(filename))
            {
                // Examples: "a.jpg" gives ".JPG"; ".hidden" has its dot at index 0 and "noext" has
                // no dot, so both return null.
                int index = filename.LastIndexOf(".");
                if (index > 0 && index < filename.Length)
                {
                    extent = filename.Substring(index).ToUpper();
                }
            }
            return extent;
        }
    }

    public class SelectNullableItemBase : SelectableItemBase
    {
        private Nullable<bool> _isSelected;

        /// <summary>
        /// Hides the bool IsSelected with its own field rather than overriding it, so code typed as
        /// SelectableItemBase reads the bool flag, not this one.
        /// </summary>
        [IgnoreDataMember]
        public new Nullable<bool> IsSelected
        {
            get { return this._isSelected; }
            set { this._isSelected = value; this.OnPropertyChanged("IsSelected"); }
        }
    }
}
