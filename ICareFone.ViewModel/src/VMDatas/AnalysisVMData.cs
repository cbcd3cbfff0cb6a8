/*
 * Holds selectable analysis results grouped by restore option, in a main map and a separate sort
 * map. InitSortDatas prepares the sort map for the photo-stream, transferred photo, cloud photo
 * and video options; other keys are left to the caller.
 */
using System.Collections.Generic;
using ICareFone.ViewModel.Enums;
using TS.Foundation.Data.Restore;
using TS.Foundation.Data;
using TS.Foundation.Data.Media;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;

namespace ICareFone.ViewModel.VMDatas
{
    public class AnalysisVMData : VMDataBase
    {                
        public Dictionary<RestoreOptionType, List<ISelectableItem>> ISelectableDatas { get; } = new Dictionary<RestoreOptionType, List<ISelectableItem>>();
        public Dictionary<RestoreOptionType, List<ISelectableItem>> ISelectableSortDatas { get; } = new Dictionary<RestoreOptionType, List<ISelectableItem>>();
        /// <summary>
        /// Adds an empty list only for keys that are missing, so a repeat call keeps the existing
        /// lists and their items; ISelectableDatas is not touched.
        /// </summary>
        public void InitSortDatas()
        {
            if (!this.ISelectableSortDatas.ContainsKey(RestoreOptionType.NbPhotoStream))
                this.ISelectableSortDatas.Add(RestoreOptionType.NbPhotoStream, new List<ISelectableItem>());

            if (!this.ISelectableSortDatas.ContainsKey(RestoreOptionType.TransPhoto))
                this.ISelectableSortDatas.Add(RestoreOptionType.TransPhoto, new List<ISelectableItem>());

            if (!this.ISelectableSortDatas.ContainsKey(RestoreOptionType.TransCloudPhoto))
                this.ISelectableSortDatas.Add(RestoreOptionType.TransCloudPhoto, new List<ISelectableItem>());

            if (!this.ISelectableSortDatas.ContainsKey(RestoreOptionType.TransVideo))
                this.ISelectableSortDatas.Add(RestoreOptionType.TransVideo, new List<ISelectableItem>());
        }                                
    }
}
