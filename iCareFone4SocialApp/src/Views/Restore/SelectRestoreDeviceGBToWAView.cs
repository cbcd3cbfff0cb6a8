namespace iCareFone4SocialApp.Views.Restore
{
    /// <summary>
    /// Restores a GBWhatsApp backup to WhatsApp on any connected phone: the restore view, with
    /// WhatsApp's Android restore where SelectRestoreDeviceView would restore to GBWhatsApp.
    /// </summary>
    public class SelectRestoreDeviceGBToWAView : SelectRestoreDeviceView
    {
        public SelectRestoreDeviceGBToWAView() : base(null)
        {
        }
    }
}
