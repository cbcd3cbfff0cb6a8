/*
 * Builds the failure dialog shown after a transfer, backup or restore step ends in an error.
 * GetResultViewModel fills a DialogModel in three passes, and each pass may overwrite the title.
 * The first pass looks at which device failed. The second looks at the operation type together
 * with CONST.IsLINETransferApp and ViewData.TransferType. The last looks at the error code, which
 * also picks the description or the feedback hyperlink. Any exception is logged, and the partly
 * filled dialog is still returned.
 */
using System;
using TS.Common.Helper;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Data;
using TS.Foundation.Enums;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using iCareFone4SocialApp.Helpers.TransferHelper;

namespace iCareFone4SocialApp.Helpers
{
    public class LINEViewHelperBase : TransferViewHelperBase
    {
        internal override DialogModel GetResultViewModel(int iresult, string currentDeviceid, EnumOperateType_Transfer currentOper, RunInfo arg2)
        {
            DialogModel dialog = new DialogModel();
            try
            {
                // With no device id, the title names a failed generation step, worded one way for
                // BackupAndView and another for every other function type.
                if (string.IsNullOrWhiteSpace(currentDeviceid))
                {
                    if (SocialAppsHelper.CurrentFunType == FunctionTypes.BackupAndView)
                        dialog.Title = AppViewHelper.GetAppResourceStr("failed_generate_backup_for_view_and_restore");
                    else
                        dialog.Title = AppViewHelper.GetAppResourceStr("generate_restore_data_failed");
                }
                else if (currentDeviceid == ((BackupViewData)ViewData).DeviceID1)
                {
                    dialog.Title = AppViewHelper.GetAppResourceStr("backup_failed");
                }
                else if (currentDeviceid == ViewData.DeviceID2)
                {
                    dialog.Title = AppViewHelper.GetAppResourceStr("restore_failed");

                    // On the second device the title says restore only when the function is
                    // Restore; any other function reports a transfer failure.
                    if (SocialAppsHelper.CurrentFunType!= FunctionTypes.Restore)
                    {
                        dialog.Title = AppViewHelper.GetAppResourceStr("transfer_failed");
                    }
                }

                // Each case replaces the device-based title only when its own condition holds;
                // operations not listed keep that title.
                switch (currentOper)
                {
                    case EnumOperateType_Transfer.Oper_Transfer:
                    case EnumOperateType_Transfer.Oper_Transfer_RestoreToDevice:
                    case EnumOperateType_Transfer.Oper_Transfer_RestoreToFenvoLin:
                        // This group always overrides: the LINE app with TransferType
                        // WABackupAndroid gets the multimedia backup title, and every other
                        // combination gets the Android source-device title.
                        if (CONST.IsLINETransferApp && ViewData.TransferType == "WABackupAndroid")
                            dialog.Title = AppViewHelper.GetAppResourceStr("An_error_occurred_in_backing_up_multimedia_data");
                        else
                            dialog.Title = AppViewHelper.GetAppResourceStr("failed_get_whatsApp_data_from_android_source_device");
                        break;
                    case EnumOperateType_Transfer.Oper_Restore:
                        // In the LINE app the title changes only for the two Restore_WA types
                        // below, and other transfer types keep the earlier title. Outside the LINE
                        // app this operation always gets the text-restore title.
                        if (CONST.IsLINETransferApp)
                        {
                            if (ViewData.TransferType == "Restore_WAAtoA" || ViewData.TransferType == "Restore_WAiOStoA")
                                dialog.Title = AppViewHelper.GetAppResourceStr("An_error_occurred_in_restoring_text_data");
                        }
                        else
                            dialog.Title = AppViewHelper.GetAppResourceStr("Text_information_restore_failed_");
                        break;
                    case EnumOperateType_Transfer.Oper_IOSA_Extraction_WA:
                    case EnumOperateType_Transfer.Oper_AtoIOS_Data_Process:
                    case EnumOperateType_Transfer.Oper_IOSAtoA_Data_Process:
                    case EnumOperateType_Transfer.Oper_Data_Process:
                    case EnumOperateType_Transfer.Oper_MigrateiOStoAndroid_Data_Process:
                        // Only the LINE app with Restore_WAAtoiOS or Restore_WAiOStoA gets the
                        // conversion error title; all other cases leave the title alone.
                        if (CONST.IsLINETransferApp)
                        {
                            switch (ViewData.TransferType)
                            {
                                case "Restore_WAAtoiOS":
                                case "Restore_WAiOStoA":
                                    dialog.Title = AppViewHelper.GetAppResourceStr("Error_converting_data");
                                    break;
                            }
                        }
                        break;
                    case EnumOperateType_Transfer.Oper_Restore_To_IOS_Device:
                    case EnumOperateType_Transfer.Oper_Restore_To_IOS_FPWhatsApp_Integrity_Check:
                    case EnumOperateType_Transfer.Oper_Restore_To_Third_Party_App:
                        // The LINE app overrides only for Restore_WAAtoA and Restore_WAiOStoA;
                        // when the flag is false the title is always restore_failed.
                        if (CONST.IsLINETransferApp)
                        {
                            switch (ViewData.TransferType)
                            {
                                case "Restore_WAAtoA":
                                case "Restore_WAiOStoA":
                                    dialog.Title = AppViewHelper.GetAppResourceStr("An_error_occurred_in_restoring_multimedia_data");
                                    break;
                            }
                        }
                        else
                            dialog.Title = AppViewHelper.GetAppResourceStr("restore_failed");
                        break;
                    case EnumOperateType_Transfer.Oper_Transfer_BackupToFenvoLin:
                    case EnumOperateType_Transfer.Oper_Transfer_BackupToDevice:
                    case EnumOperateType_Transfer.Oper_TransferToFenvoLinBackuped:
                    case EnumOperateType_Transfer.Oper_TransferToFenvoLinBackuping:
                        // The LINE app with WABackupAndroid gets the text-backup title; every
                        // other combination gets downloading_failed.
                        if (CONST.IsLINETransferApp && ViewData.TransferType == "WABackupAndroid")
                            dialog.Title = AppViewHelper.GetAppResourceStr("An_error_occurred_in_backing_up_text_data");
                        else
                            dialog.Title = AppViewHelper.GetAppResourceStr("downloading_failed");

                        break;
                    case EnumOperateType_Transfer.Oper_Restore_To_Device:
                    case EnumOperateType_Transfer.Oper_Restore_To_Device_Done:
                        // Unlike the similar group above, nothing is set here outside the LINE
                        // app.
                        if (CONST.IsLINETransferApp)
                        {
                            switch (ViewData.TransferType)
                            {
                                case "Restore_WAAtoA":
                                case "Restore_WAiOStoA":
                                    dialog.Title = AppViewHelper.GetAppResourceStr("An_error_occurred_in_restoring_multimedia_data");
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Every dialog that gets this far offers the retry button, whatever the error
                // code.
                dialog.YesContent = AppViewHelper.GetAppResourceStr("try_again_button");

                // The raw result is cast without a range check; codes with no matching member fall
                // to the default branch and are described by operation type.
                EnumErrorType errType = (EnumErrorType)iresult;
                switch (errType)
                {
                    case EnumErrorType.NoDataForBackupWhatsApp:
                        // This is the only error code that replaces the title. detailInfo is
                        // empty, so the description is the make_sure_has_data text alone.
                        dialog.Title = AppViewHelper.GetAppResourceStr("no_whatsapp_data_detected");
                        string detailInfo = "";

                        dialog.DescriptionMain = AppViewHelper.GetAppResourceStr("make_sure_has_data") + detailInfo;
                        break;
                    case EnumErrorType.CheckIn:
                        // The placeholder is filled with currentCheckDeviceName, which this method
                        // does not set.
                        dialog.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("connection_unstable"), currentCheckDeviceName);
                        break;
                    case EnumErrorType.NoFreeSpaceOnSourceDevice:
                        {
                            // The message names the root of the temp folder and the minimum
                            // required space, formatted by ToStorage.
                            string tempFolder = DirectoryHelper.GetTempFolder(ViewData);
                            dialog.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("free_up_space"), DirectoryHelper.GetPathRoot(tempFolder), ((BackupViewData)ViewData).MinRequiredSpace.ToStorage());
                        }
                        break;
                    case EnumErrorType.NoFreeSpaceOnTargetDevice:
                        // Here the device name and the same MinRequiredSpace fill the two
                        // placeholders; both space cases need ViewData to be a BackupViewData.
                        dialog.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("free_up_device_space"), currentCheckDeviceName.ToString(), ((BackupViewData)ViewData).MinRequiredSpace.ToStorage());
                        break;
                    case EnumErrorType.NetWork:
                        // Network errors pass an empty device id to SetHyperlink, unlike the
                        // per-device fallbacks below.
                        SetHyperlink(dialog, "", "network_error", "feedback_link");
                        break;
                    case EnumErrorType.BuildWaBackupMetaDataFailed:
                        dialog.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("Data_restore_did_not_complete_successfully_Please_"));
                        break;
                    default:
                        // Any other error code takes its description from the operation.
                        switch (currentOper)
                        {
                            case EnumOperateType_Transfer.Oper_MultimediaUploadToFenvolin:
                            case EnumOperateType_Transfer.Oper_Restore_To_Device:
                                // Shows progress as done out of total, for example 3 of 10 files;
                                // arg2 must be non-null here, or the exception ends in the catch
                                // block.
                                dialog.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("files_transferred"), arg2.SucceedOrDoneCount, arg2.TotalCount);
                                break;
                            case EnumOperateType_Transfer.Oper_Transfer:
                            case EnumOperateType_Transfer.Oper_Transfer_RestoreToFenvoLin:
                            case EnumOperateType_Transfer.Oper_Transfer_BackupToDevice:
                            case EnumOperateType_Transfer.Oper_TransferToFenvoLinBackuped:
                            case EnumOperateType_Transfer.Oper_TransferToFenvoLinBackuping:
                                // More than one file shows the done and total counts, and a total
                                // of 0 or 1 falls back to the feedback hyperlink. For example,
                                // TotalCount 1 gives the hyperlink, while TotalCount 5 with 2 done
                                // gives 2 and 5.
                                if (arg2.TotalCount > 1)
                                    dialog.DescriptionMain = string.Format(AppViewHelper.GetAppResourceStr("files_has_been_detected"), arg2.SucceedOrDoneCount, arg2.TotalCount);
                                else
                                    SetHyperlink(dialog, currentDeviceid, "", "feedback_link");
                                break;
                            case EnumOperateType_Transfer.Oper_Restore_To_IOS_Device:
                            case EnumOperateType_Transfer.Oper_Restore_To_IOS_FPWhatsApp_Integrity_Check:
                                // These iOS restore operations add the unknown_error_occured text
                                // to the feedback hyperlink.
                                SetHyperlink(dialog, currentDeviceid, "unknown_error_occured", "feedback_link");
                                break;
                            default:
                                SetHyperlink(dialog, currentDeviceid, "", "feedback_link");
                                break;
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                // The log records the concrete subclass, so failures in derived helpers can be
                // told apart.
                TS.Common.Helper.LogHelper.WriteErrorLog("GetResultViewModel exception:{0},type={1}", ex.Message, this.GetType());
            }
            // Returned even after an exception, with whatever title and description were set
            // before it.
            return dialog;
        }

    }
}
