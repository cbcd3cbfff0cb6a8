namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// One product the account holds a licence for.
    /// </summary>
    class ProductPermission
    {
        public int pid { get; set; }

        public string name { get; set; }

        public string expire_time { get; set; }
    }
}
