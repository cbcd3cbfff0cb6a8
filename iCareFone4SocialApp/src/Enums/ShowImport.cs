namespace iCareFone4SocialApp.Enums
{
    /// <summary>
    /// What the not-purchased dialog offers: a whole-phone transfer (Android to iPhone, iPhone to
    /// Android) that goes on after it, or only the purchase.
    /// </summary>
    public enum ShowImport
    {
        None,
        AtoiOS,
        IOStoA
    }
}
