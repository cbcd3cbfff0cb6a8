/*
 * Drives a transfer from iTunes to the device. Scan loads the iTunes library into the per-type sub
 * view models, selects the types that have items and raises a result for each one. Transfer first
 * refreshes the device lists, then imports the selected types one at a time and totals their
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Media;


namespace ICareFone.ViewModel.ViewModels.iTunes
{
    using Enums;
    using VMDatas;
    public class ITunesToDeviceViewModel<T> : DeviceiTunesViewModelBase<T>
       where T : MediaTypeTransferVMData
    {
        public ITunesToDeviceViewModel(string deviceid)
            : base(deviceid, EnumTransferType.ITunesToDevice)
        {
        }

        /// <summary>
        /// Every entry receives the same ResultValue, which is the playlist query's result, and one
        /// VMActionResult event. Types with no items keep their previous IsSelected value.
        /// </summary>
        protected void GetAllITunesMedias()
        {
            this.RunSingleStepMethod(EnumViewModelOperateType.GetITunesMedias, () =>
                {
                    int result = QueryiTunesMedias();
                    this.ViewData.TotalCount = 0;
                    foreach (var typeViewVM in this.MediaTypeTransferViewModels)
                    {
                        T viewData = typeViewVM.ViewData;
                        this.ViewData.TotalCount += viewData.iTunesMedias.Count;

                        viewData.ResultValue = result;
                        if (viewData.iTunesMedias.Count > 0)
                            viewData.IsSelected = true;
                        VMActionResult?.Invoke(viewData.ResultType, viewData);
                    }
                    return result;
                }
            );
        }

        protected void MultiThreadImportToDevice()
        {
            this.RunMultiStepMethod(() =>
            {
                // The device lists are refreshed before importing, and count is then replaced by
                // the import result.
                int count = this.SyncRunWithEvents(EnumViewModelOperateType.GetDeviceMedias, () =>
                {
                    return this.QueryAllDeviceMedias();
                }, null, false);
                IEnumerable<MediaTypeTransferViewModel<T>> vmTypes = this.MediaTypeTransferViewModels.Where(x => x.ViewData.IsSelected);
                // A limit of 1 means each type's import starts only after the previous type has
                // reported its result.
                count = this.MultiThreadRunSubViewModels(EnumViewModelOperateType.ImportAllToDevice, vmTypes, (vm) =>
                {
                    vm.ImportToDeviceNew();
                },1);

                this.ViewData.DuplicateCount = 0;
                // vmTypes is a deferred query, so this loop re-reads IsSelected after the import
                // instead of reusing the earlier selection.
                foreach(var vmType in vmTypes)
                {
                    this.ViewData.DuplicateCount += vmType.ViewData.DuplicateCount;
                }
                return count;
            }
            );

        }


        public override void Scan()
        {
            this.GetAllITunesMedias();
        }

        public override void Transfer()
        {
            this.MultiThreadImportToDevice();
        }
    }
}
