/*
 * Holds one contact as a name paired with a phone number string.
 */
namespace iCareFone4SocialApp.Helpers
{
    public class ContactsInfo
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
    }
}
