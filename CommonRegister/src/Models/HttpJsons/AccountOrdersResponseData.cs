/*
 * The data part of the server's orders answer: the account's orders.
 */
namespace CommonRegister.Models.HttpJsons
{
    class AccountOrdersResponseData
    {
        public ProductOrderInfo[] orders { get; set; }
    }
}
