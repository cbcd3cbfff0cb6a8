/*
 * Bookmark wrapper that can hold child bookmark models, forming a tree through ChildNode.
 */
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Data.Bookmark;

namespace ICareFone.ViewModel.VMDataModels
{
    public class BookMarkModel : DataModelBase<BookmarkInfoWrapper>
    {
        public List<BookMarkModel> ChildNode { get; internal set; }
    }
}
