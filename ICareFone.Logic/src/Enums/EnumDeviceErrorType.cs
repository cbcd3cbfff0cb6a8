/*
 * Defines the integer codes the logic layer returns for device and operation errors, plus two
 * plain enums naming management checks and operation steps. EnumDeviceErrorType mixes explicit
 * small codes with a block that starts at Default = 100000 and numbers each later member one
 * higher. Callers such as BackupAnalysis and BackupDataAnalysis compare or return these values as
 * bare integers.
 */
namespace ICareFone.Logic.Enums
{
    /// <summary>
    /// 设备的错误枚举类型
    /// </summary>
    public enum EnumDeviceErrorType
    {
        /// <summary>
        /// 无错误
        /// </summary>
        None = 0,
        /// <summary>
        /// Codes below Default are fixed explicitly, so moving them changes no value.
        /// </summary>
        NotLogonApp = -7,
        BackNoData = -100,
        FailedAndRetry = 12,
        /// <summary>
        /// Same value that BackupDataAnalysis.Stop stores as its cancel result.
        /// </summary>
        Cancelled = 19,
        DeviceDisconnect = 20,
        DeviceNoSpace = 23,
        DiskNoSpace = 33,
        #region ios
        /// <summary>
        /// 默认错误
        /// </summary>
        Default = 100000,
        /// <summary>
        /// 没有连接设备
        /// </summary>
        NoDevice,
        /// <summary>
        /// 没有信任
        /// </summary>
        NoIntrust,
        /// <summary>
        /// 没有解锁
        /// </summary>
        NoUnlock,
        /// <summary>
        /// 没有安装App
        /// </summary>
        NoInstall,
        /// <summary>
        /// 没有注册
        /// </summary>
        NotRegister,
        /// <summary>
        /// iTunes官方版本过低
        /// </summary>
        ITunesOFFICIALVersionTooLow,
        /// <summary>
        /// iTunes微软版本过低
        /// </summary>
        ITunesMICROSOFTVersionTooLow,
        /// <summary>
        /// 获取设备信息错误
        /// </summary>
        GetInfoError,
        /// <summary>
        /// 空指针
        /// </summary>
        NullReference,
        /// <summary>
        /// From NoDevice on, each member is one more than the last, so FileNotExist is 100010;
        /// inserting or removing a member here shifts every later value.
        /// </summary>
        FileNotExist,
        UnkownException,
        GetRestoredFilesError,
        UpdateOpenFileError,
        UpdateEditFileError,
        UpdateFileError,
        CreateFolderFailed,
        NotEqual,
        NotEnableStart,
        /// <summary>
        /// AllFailed comes out as 100019, the literal BackupAnalysis.AsynParseData returns when
        /// nothing succeeds.
        /// </summary>
        AllFailed
        #endregion
    }

    /// <summary>
    /// No explicit values: None is 0 and IsOpened is 3.
    /// </summary>
    public enum EnumManageType
    {
        None,
        ICareFoneInstalled,
        FastImportPhotos,
        IsOpened
    }

    /// <summary>
    /// Values follow declaration order from PrePare = 0, so reordering changes any stored or
    /// compared integer.
    /// </summary>
    public enum EnumOperateType
    {
        PrePare,
        CheckEnvironment,
        Download,
        Install,
        UnInstall,
        BackupStart,
        Backup,
        BackupSourceDevice,
        BackupSourceDeviceSucceed,
        BackupTargetDevice,
        Combine,
        CopyDB,
        RestoreStart,
        Restore,
        PushAttachment,
        PullAttachment,
        UpdateFiles,
        InstallOriginVersion,
        DeleteTempDir,
        RestoreSourceDevice,
        RestoreTargetDevice,
        CheckAppLogon,
        Completed,
        Refresh,
        ImportPhotos,
        ExportPhotos,
        DeletePhotos,
        DeleteFastPhotos,
        DeleteAppPhotos,
        GetAlbumPhotos,
        DeletePhotosByModifyDb,
        ImportBookmarks,
        ExportBookmarks,
        DeleteBookmarks,
        QueryBookmarks,
        EditBookmarks,
        MoveBookmarks,
        ImportBooks,
        ExportBooks,
        DeleteBooks,
        QueryBooks,
        EditBooks,
        MoveBooks,
        ImportContacts,
        ExportContacts,
        DeleteContacts,
        QueryContacts,
        EditContacts,
        MoveContacts,
        QueryAppsIcon,
        QueryAppsSize,
        QueryAppsList,
        InstallApps,
        UnInstallApps,
        ImportFiles,
        ExportFiles,
        DeleteFiles,
        QueryFiles,
        EditFiles,
        MoveFiles,
        ImportITunesFiles,
        ExportITunesFiles,
        DeleteITunesFiles,
        QueryITunesFiles,
        EditITunesFiles,
        MoveITunesFiles,
        ImportMediaFiles,
        ExportMediaFiles,
        DeleteMediaFiles,
        QueryMediaFiles,
        EditMediaFiles,
        MoveMediaFiles,
        ImportDedupMediaFiles,
        QueryMediaPlayList,
        AddPlayList,
        DeleteMediaPlayList,
        RenameMediaPlaylist,
        AddMediaToPlayList,
        /// <summary>
        /// Last member, value 78.
        /// </summary>
        UpdateMediaToPlayList
    }
}
