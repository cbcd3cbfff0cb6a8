namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// One order of the account, as the account centre lists it.
    /// </summary>
    class ProductOrderInfo
    {
        public string order_no { get; set; }

        public string product_name { get; set; }

        public string price { get; set; }

        public string create_time { get; set; }
    }
}
