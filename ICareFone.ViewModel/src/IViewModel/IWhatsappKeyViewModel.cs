using TS.Foundation.Data;

namespace ICareFone.ViewModel.IViewModel
{
    /// <summary>
    /// A run that needs the WhatsApp backup key: verification codes, the 64-digit key or a local key.
    /// </summary>
    public interface IWhatsappKeyViewModel<T>
    {
        T ViewData { get; }

        RunInfo GenerateCheckWhatsAppKey(EnumOperateType_Transfer operate, string key);

        RunInfo CheckLocalExistWhatsAppKey();

        void CheckWhatsAppKey();

        void GenerateWhatsAppKey(string code);

        void GetSMSVerificationCode();

        void GetVoiceVerificationCode();

        void GetWAOldVerificationCode();

        void RegistWhatsAppKey(string code);

        void GetGraphicCode();

        void SendGraphicCode(string code);
    }
}
