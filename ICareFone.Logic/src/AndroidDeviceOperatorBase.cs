/*
 * Empty base class for Android device operators, deriving from ProcessBase.
 */
using ICareFone.Logic;

using TS.Foundation;
using TS.Foundation.Enums;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;

namespace ICareFone.Logic
{
    public class AndroidDeviceOperatorBase : ProcessBase
    {
        
    }
}
