namespace ICareFone.ViewModel.Enums
{
    /// <summary>Source and target of a chat-app transfer.</summary>
    public enum TransferType
    {
        None,
        AndroidToiPhone,
        AndroidWAMToAndroidWAM,
        AndroidWAToAndroidWAM,
        CloudToIOS,
        GBWhatsAppTransferAndToAnd,
        GBWhatsAppTransferAndToAndWhatsApp,
        GBWhatsAppTransferAndToiOS,
        ToIOS,
        WAMToAndroidWAM,
        WAToAndroidWAM,
        WhatsAppTransferAndToAnd,
        WhatsAppTransferAndToAndMerge,
        WhatsAppTransferAndToiOS,
        WhatsAppTransferAndToiOSMerge,
        WhatsAppTransferiOSToAnd,
        WhatsAppTransferiOSToAndMerge,
        WhatsAppTransferiOSToiOS,
        WhatsAppTransferiOSToiOSMerge,
        WhatsBussinessTransferAndToAnd,
        WhatsBussinessTransferAndToAndMerge,
        WhatsBussinessTransferAndToiOS,
        WhatsBussinessTransferAndToiOSMerge,
        WhatsBussinessTransferiOSToAnd,
        WhatsBussinessTransferiOSToAndMerge,
        WhatsBussinessTransferiOSToiOS,
        WhatsBussinessTransferiOSToiOSMerge,
        iPhoneToAndroid,

        // The whole-phone transfer views name its two directions in three ways (the home page sets
        // AndroidToiPhone or iPhoneToAndroid): the same two values.
        TransferAndroidToiPhone = AndroidToiPhone,
        CPhoneToAndroid = AndroidToiPhone,
        TransferiPhoneToAndroid = iPhoneToAndroid,
        AndroidTocPhone = iPhoneToAndroid
    }
}
