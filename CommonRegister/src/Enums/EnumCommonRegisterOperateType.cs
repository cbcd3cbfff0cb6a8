/*
 * Names the account operations: completion, fetching auth, orders or permissions, and foreground
 * or background logon.
 */
namespace CommonRegister.Enums
{
    public enum EnumCommonRegisterOperateType
    {
        Completed,
        GetAuth,
        GetOrders,
        GetPermissions,
        LogOn,
        LogOnBackground
    }
}
