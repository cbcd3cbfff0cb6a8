/*
 * Fetches the signed-in account's product permissions and orders from the server on background
 * tasks and stores them on AccountInfoViewData for the view. Each public method returns at once if
 * its busy flag is set. Otherwise it runs through MultiThreadRun, so the started and ended
 * callbacks fire around the request. GetInfo sends the token as an Access-Token header and hands
 * the parsed reply to a callback that writes the data.
 */
using CommonRegister.Converters;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Enums;
using CommonRegister.Models;
using CommonRegister.Models.HttpJsons;
using DllWrapper.Weblog;
using Newtonsoft.Json;
using System.Net.Http;
using System.Security.Cryptography;
using System.Windows;
using Microsoft.Win32;
using DllWrapper.Register;

namespace CommonRegister.ViewModels.NewRegister
{
    class AccountInfoViewModel : RegisterViewModelBase<AccountInfoViewData>
    {
        public void GetAccountPermissions(string token)
        {
            if (ViewData.IsGettingPermission)
                return;
            MultiThreadRun(EnumCommonRegisterOperateType.GetPermissions, () =>
            {
                // The flag is set inside the task and cleared once GetInfo returns, whatever its
                // result code, so it covers the request's whole lifetime.
                ViewData.IsGettingPermission = true;
                var res = GetInfo<AccountPermissionsResponseData>(token,
                    "/v1/account/product",
                    null,
                    (responsejson) =>
                    {
                        // A null reply clears the previous list, so an old permission list is not
                        // left on screen.
                        if (responsejson != null)
                        {
                            ViewData.PermissionsData = responsejson.products;
                        }
                        else
                        {
                            ViewData.PermissionsData = null;
                        }
                    });
                ViewData.IsGettingPermission = false;
                return res;
            });
        }

        public void GetAccountOrders(string token)
        {
            if (ViewData.IsGettingOrders)
                return;
            MultiThreadRun(EnumCommonRegisterOperateType.GetOrders, () =>
            {
                ViewData.IsGettingOrders = true;
                var res = GetInfo<AccountOrdersResponseData>(token,
                    "/v1/account/order",
                    null,
                    (responsejson) =>
                    {
                        if (responsejson != null)
                        {
                            // Same handling as the permissions reply: a non-null reply replaces
                            // the order list and a null one clears it.
                            ViewData.OrdersData = responsejson.orders;
                        }
                        else
                        {
                            ViewData.OrdersData = null;
                        }
                    });
                ViewData.IsGettingOrders = false;
                return res;
            });
        }
    }
}
