using CommonRegister.Enums;

namespace CommonRegister.Models
{
    /// <summary>
    /// State of one view model's operation, shared with the views bound to it.
    /// </summary>
    class ViewDataBase : BaseModel
    {
        public EnumCommonRegisterOperateType CurrentOperate { get; set; }

        public bool IsRunning { get; set; }

        public bool IsStopping { get; set; }

        public int ResultValue { get; set; }

        public EnumResultType ResultType
        {
            get { return (EnumResultType)ResultValue; }
        }

        public RunInfo ResultInfo { get; set; }
    }
}
