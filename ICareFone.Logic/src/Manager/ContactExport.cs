/*
 * Inherits the contact manager but adds no members, so contact export has no logic-layer handling
 * or progress here.
 */
using TS.Foundation.Data.Contact;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Contact;
using TS.Service.ManagerEncaps;
namespace ICareFone.Logic.Manager
{
    public class ContactExport : ContactManagerBase
    {
       /*
        * 导出联系人工能，UI层控制了，没在被动层对进度处理
        * 界面显示进度条，同时调用SDK导出联系人接口
        */
    }
}
