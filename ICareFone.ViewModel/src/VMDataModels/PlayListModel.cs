/*
 * Change-notifying wrapper whose DataInfo holds a device media playlist.
 */
using TS.Foundation.Data;
using TS.Foundation.Data.Media;
using TS.Foundation.Data.Restore;

namespace ICareFone.ViewModel.VMDataModels
{
    public class PlayListModel : DataModelBase<DeviceMediaPlaylist>
    {
    }
}
