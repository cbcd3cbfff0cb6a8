/*
 * The data part of the server's permissions answer: per-product permissions.
 */
namespace CommonRegister.Models.HttpJsons
{
    class AccountPermissionsResponseData
    {
        public ProductPermission[] products { get; set; }
    }
}
