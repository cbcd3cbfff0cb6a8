namespace CommonRegister.Models
{
    /// <summary>
    /// The product the licence is for (read from the host's register.json).
    /// </summary>
    public class ProductInfo
    {
        public string Brand { get; set; }

        public string Product { get; set; }

        public int ProductID { get; set; }
    }
}
