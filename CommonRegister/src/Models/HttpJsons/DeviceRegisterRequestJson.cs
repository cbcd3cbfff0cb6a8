namespace CommonRegister.Models.HttpJsons
{
    /// <summary>
    /// Body of POST v1/account/device-register.
    /// </summary>
    class DeviceRegisterRequestJson
    {
        public string[] device_ids { get; set; }
    }
}
