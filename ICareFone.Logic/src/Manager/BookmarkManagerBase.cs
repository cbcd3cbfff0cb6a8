/*
 * Base for the bookmark classes. Each instance takes its bookmark manager from IoC.GetOrNewSigton
 * and exposes it to subclasses as _iBookmarkManager.
 */
using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Bookmark;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class BookmarkManagerBase :ManagerBase
    {
        protected BookmarkManager _iBookmarkManager = IoC.GetOrNewSigton<BookmarkManager>(true); 
        
    }
}
