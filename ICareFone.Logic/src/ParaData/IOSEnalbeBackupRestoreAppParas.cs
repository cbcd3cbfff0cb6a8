/*
 * Parameter classes for iOS app-data backup and restore calls, built as a chain of subclasses. The
 * base carries the device context and device id. The check classes add an app identifier, and the
 * restore check adds a file size. The restore classes add a backup file path and a restore type,
 * and one of them adds a password.
 */
using System;
using TS.Foundation.Data.Device;
using TS.Foundation;
namespace ICareFone.Logic.ParaData
{
    //备份 还原cs数据入参
    public class IOSBackupRestoreAppParasBase
    {
        public IDeviceContext DeviceContext { get; set; }
        
        public string DeviceID { set; get; }

    }
    //查看备份还原cs数据 是否支持备份还原，
    //如果支持，剩余空间是多少
    public class IOSEnalbeBackupRestoreAppParas : IOSBackupRestoreAppParasBase
    {
        public string AppIdentifier { get; set; } 
    }
    //是否可以备份
    public class IsIOSEnableBackupAppParams : IOSEnalbeBackupRestoreAppParas
    { 
    }
    //是否可以还原
    public class IsIOSEnableRestoreAppsParams : IOSEnalbeBackupRestoreAppParas
    {
        public UInt64 FileSize { get; set; }
    }
    //还原cs数据入参
    public class IOSRestoreAppParas : IOSBackupRestoreAppParasBase
    {
        public string BackupFilePath { get; set; }
        public RestoreAppType AppType { get; set; }
    }
    //还原cs数据入参
    public class IOSRestoreParas : IOSRestoreAppParas
    {
        public string Password { get; set; } 
    }

}
