namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// What the buy page's script hands back after a purchase.
    /// </summary>
    class OrderInfoJson
    {
        public string Email { get; set; }

        public string Code { get; set; }
    }
}
