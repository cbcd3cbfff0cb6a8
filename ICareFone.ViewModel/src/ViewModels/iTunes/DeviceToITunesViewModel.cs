/*
 * Drives a transfer from the device to iTunes. Scan reads the iTunes library and the device's
 * media, writes both lists to JSON files in the temp folder, and compares them per media type in
 * parallel. It then selects the types that still have device items. Transfer exports the selected
 * types to iTunes through the base class's throttled runner.
 */
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;
using TS.Service;

namespace ICareFone.ViewModel.ViewModels.iTunes
{
    using Enums;
    using Helpers;
    using VMDatas;

    public class DeviceToITunesViewModel<T> : DeviceiTunesViewModelBase<T>
          where T : MediaTypeTransferVMData
    {
        public DeviceToITunesViewModel(string deviceid)
            : base(deviceid, EnumTransferType.DeviceToITunes)
        {
        }

        /// <summary>
        /// This runs as one multi-step operation. The iTunes query must come before the device
        /// query, and both must come before the comparison, because the comparison step works on
        /// the lists the two queries fill.
        /// </summary>
        protected void CompareDifferentMedias()
        {
            this.RunMultiStepMethod(() =>
                {
                    int count = 0;
                    count = this.SyncRunWithEvents(EnumViewModelOperateType.GetITunesMedias, () =>
                    {
                        return QueryiTunesMedias();
                    }, null, false);

                    count = this.SyncRunWithEvents(EnumViewModelOperateType.GetDeviceMedias, () =>
                    {
                        return QueryAllDeviceMedias();
                    }, null, false);
                    // TotalCount is the device item count before comparison. For example, 120
                    // items in one type and 30 in another give 150.
                    this.ViewData.TotalCount = 0;
                    foreach (MediaTypeTransferViewModel<T> transptr in this.MediaTypeTransferViewModels)
                    {
                        this.ViewData.TotalCount += transptr.ViewData.DeviceMedias.Count;

                        string path = DirectoryHelper.TempFolder;
                        string name = transptr.ViewData.MediaType.ToString();
                        // Each media type gets two files, one per list, named by the MediaType
                        // value after the ItuneMedias_ or DeviceMedias_ prefix.
                        SerializableHelper.JsonSerializeToFile(transptr.ViewData.iTunesMedias, System.IO.Path.Combine(path, "ItuneMedias_" + name));
                        SerializableHelper.JsonSerializeToFile(transptr.ViewData.DeviceMedias, System.IO.Path.Combine(path, "DeviceMedias_" + name));
                    }

                    // count keeps only this step's value, because it replaces the two earlier
                    // assignments.
                    count = this.SyncRunWithEvents(EnumViewModelOperateType.CompareAllMediaTypes, () =>
                    {
                        return this.MultiThreadRunSubViewModels(EnumViewModelOperateType.CompareAllMediaTypes, this.MediaTypeTransferViewModels, (vm) =>
                        {
                            vm.GetNewDeviceMedias();
                        });
                    }, null, false);

                    // After comparison, the items left in each DeviceMedias are counted as needing
                    // transfer. Any type with at least one item is selected, and types with none
                    // keep their previous IsSelected value.
                    this.ViewData.NeedTransferFileCount = 0;
                    foreach (MediaTypeTransferViewModel<T> transptr in this.MediaTypeTransferViewModels)
                    {
                        T viewData = transptr.ViewData;
                        if (viewData.DeviceMedias.Count > 0)
                        {
                            this.ViewData.NeedTransferFileCount += viewData.DeviceMedias.Count;
                            viewData.IsSelected = true;
                        }
                    }
                    return count;
                }
            );
        }


        protected void MultiThreadExportToITunes()
        {
            this.RunSingleStepMethod(EnumViewModelOperateType.ExportAllToItunes, () =>
                {
                    IEnumerable<MediaTypeTransferViewModel<T>> vmTypes = this.MediaTypeTransferViewModels.Where(x => x.ViewData.IsSelected);
                    // SelectedFileSize is written only by GetSelectedInfo, so the disk check uses
                    // the selection as of that method's last call.
                    DirectoryHelper.CheckLargestDiskSize(this.ViewData.SelectedFileSize);
                    // This uses the default semaphore count, so up to four exports can be started
                    // before one reports its result.
                    return this.MultiThreadRunSubViewModels(EnumViewModelOperateType.ExportAllToItunes, vmTypes, (vm) =>
                    {
                        vm.ExportToItunes();
                    }
                    );
                }
            );
        }

        public override void Scan()
        {
            this.CompareDifferentMedias();
        }
        public override void Transfer()
        {
            this.MultiThreadExportToITunes();
        }
    }
}
