/*
 * Change-notifying wrapper whose DataInfo holds a PhotoAlbum; it adds no members.
 */
using TS.Foundation.Data;
using TS.Foundation.Data.Photo;
using TS.Foundation.Data.Restore;

namespace ICareFone.ViewModel.VMDataModels
{
    public class AlbumModel : DataModelBase<PhotoAlbum>
    {
    }
}
