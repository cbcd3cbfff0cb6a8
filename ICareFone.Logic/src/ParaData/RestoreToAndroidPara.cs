using TS.Foundation.Data.AndroidBackup;
namespace ICareFone.Logic.ParaData
{
   /// <summary>
   /// Holds what one restore to an Android device needs: the device serial, the local backup path,
   /// the temporary path inside the emulator, the app type and the package details.
   /// </summary>
   public  class RestoreToAndroidPara
    {
       private string _androidSerialNumber;
       /// <summary>
       /// 备份Android的设备序列号@andriod serialNumber,the any functions always use this value.so it's better than instance varialbe.@andriod.
       /// </summary>
       public string AndroidSerialNumber
       {
           get { return _androidSerialNumber; }
           set { _androidSerialNumber = value; }
       }
       private string _backupPath;
       /// <summary>
       /// 安卓备份文件所在的本地路径
       /// </summary>
       public string LocalPath
       {
           // LocalPath is stored in _backupPath.
           get { return _backupPath; }
           set { _backupPath = value; }
       }
       private string _dBPathCombined;
       /// <summary>
       /// 安卓还原时拷贝到模拟器内部的路径
       /// </summary>
       public string TempPath
       {
           // TempPath reads and writes the _dBPathCombined field. The name differs, but the value
           // is the same.
           get { return _dBPathCombined; }
           set { _dBPathCombined = value; }
       }

       public AppType AppType { get; set; }
       /// <summary>
       /// whats's app local path ,to the emulator storage.in gui form.//ts sdk not use it,so ui usr it. v0.98 update add this field,whatsapp will install and push to device.
       /// </summary>
       private string _whatsApp_Package_Local_Path;
       /// <summary>
       /// The package path and version are plain pass-through values that the setters never check,
       /// so callers must fill both themselves.
       /// </summary>
       public string WhatsApp_Package_Local_Path
       {
           get { return _whatsApp_Package_Local_Path; }
           set { _whatsApp_Package_Local_Path = value; }
       }
       private string _whatsApp_Package_Version;
       /// <summary>
       /// whats's app version,to the emulator storage.in gui form.//ts sdk not use it,so ui usr it. v0.98 update add this field,whatsapp will install and push to device.
       /// </summary>
       public string WhatsApp_Package_Version
       {
           get { return _whatsApp_Package_Version; }
           set { _whatsApp_Package_Version = value; }
       }
    }
}
