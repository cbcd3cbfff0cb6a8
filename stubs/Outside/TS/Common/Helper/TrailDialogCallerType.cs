// Stand-in for the maker's TS.Common.Helper.TrailDialogCallerType (not published): the feature a trial count belongs to.
namespace TS.Common.Helper
{
    public enum TrailDialogCallerType
    {
        AppleMusicToMp3,
        AppManager,
        Backup,
        BackupExportToPC,
        BackupRestore,
        BookmarksManager,
        BooksManager,
        ContactsManager,
        DeviceSwitch,
        ExitRecoveryModel,
        FileManager,
        Heic2Jpg,
        LiveScreen,
        Manager,
        MediaToiDevice,
        MediaToiTunes,
        MirrorPhone,
        MusicsManager,
        OneClickExportPhotos,
        PhotoManager,
        PodcastManager,
        RecommendDownloadApps,
        ShieldIOSUpdates,
        SimilarPhotosClear,
        SpaceCleanup,
        VideosManager
    }
}
