/*
 * The data part of the device-register answer: the updated licence.
 */
namespace CommonRegister.Models.HttpJsons
{
    class DeviceRegisterResponseData
    {
        public AuthInfo auth { get; set; }
    }
}
