/*
 * Holds one row of a message list: numeric id and total, plus string avatar, time, message, type
 * and name.
 */
namespace iCareFone4SocialApp.Helpers
{
    public class MessagesList
    {
        public int id { get; set; }
        public string avatar { get; set; }
        public string time { get; set; }
        public string msg { get; set; }
        public string type { get; set; }
        public int total { get; set; }
        public string name { get; set; }
    }
}
