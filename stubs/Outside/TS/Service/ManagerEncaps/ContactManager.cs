// Stand-in for the maker's TS.Service.ManagerEncaps.ContactManager (not published): keeps each device's contacts and
// groups in memory; an imported contact gets the next ContactID, and its key is that id as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Foundation.Data.Contact;
using TS.Foundation.Message.Contact;

namespace TS.Service.ManagerEncaps
{
    public class ContactManager
    {
        private class Book
        {
            public List<ContactInfoWrapper> Contacts = new List<ContactInfoWrapper>();
            public List<GroupInfoWrapper> Groups = new List<GroupInfoWrapper>();
            public int NextId = 1;
        }

        private readonly Dictionary<string, Book> _devices = new Dictionary<string, Book>();

        public event Action<DeleteContactEnd> ActionDeleteContactEnd;
        public event Action<ImportContactMessage> ActionImportContact;
        public event Action<ImportContactEnd> ActionImportContactEnd;

        public int QueryContactAndGroup(string deviceId, ref List<GroupInfoWrapper> groups, ref List<ContactInfoWrapper> contacts)
        {
            Book book = DeviceStore.Of(_devices, deviceId);
            groups.AddRange(book.Groups);
            contacts.AddRange(book.Contacts);
            return 0;
        }

        /// <summary>The headshot is read from the local image file given.</summary>
        public int BuildHeadshot(string deviceId, string localPath, ref byte[] bytes)
        {
            if (!File.Exists(localPath))
            {
                return 100010;
            }
            bytes = File.ReadAllBytes(localPath);
            return 0;
        }

        public int ImportContact(string deviceId, ref ContactInfoWrapper contact)
        {
            Book book = DeviceStore.Of(_devices, deviceId);
            contact.ContactID = book.NextId++;
            book.Contacts.Add(contact);
            return 0;
        }

        public int ImportContacts(string deviceId, List<ContactInfoWrapper> contacts)
        {
            for (int i = 0; i < contacts.Count; i++)
            {
                ContactInfoWrapper contact = contacts[i];
                ImportContact(deviceId, ref contact);
                ActionImportContact?.Invoke(new ImportContactMessage { Current = i, Total = contacts.Count });
            }
            ActionImportContactEnd?.Invoke(new ImportContactEnd { ImportSuccess = contacts.Count });
            return 0;
        }

        public int ModifyContact(string deviceId, ref ContactInfoWrapper contact)
        {
            int id = contact.ContactID;
            List<ContactInfoWrapper> contacts = DeviceStore.Of(_devices, deviceId).Contacts;
            int index = contacts.FindIndex(o => o.ContactID == id);
            if (index < 0)
            {
                return 100000;
            }
            contacts[index] = contact;
            return 0;
        }

        public int ModifyGroups(string deviceId, List<GroupInfoWrapper> groups)
        {
            Book book = DeviceStore.Of(_devices, deviceId);
            book.Groups.RemoveAll(o => groups.Exists(k => k.GroupID == o.GroupID));
            book.Groups.AddRange(groups);
            return 0;
        }

        public int DeleteContact(string deviceId, string key)
        {
            return DeviceStore.Of(_devices, deviceId).Contacts.RemoveAll(o => o.ContactID.ToString() == key) > 0 ? 0 : 100000;
        }

        public int DeleteContacts(string deviceId, List<string> keys)
        {
            int deleted = keys.Count(o => DeleteContact(deviceId, o) == 0);
            ActionDeleteContactEnd?.Invoke(new DeleteContactEnd { DeleteSuccess = deleted, DeleteFail = keys.Count - deleted });
            return deleted == keys.Count ? 0 : 100000;
        }

        public int DeleteGroup(string deviceId, string key)
        {
            return DeviceStore.Of(_devices, deviceId).Groups.RemoveAll(o => o.GroupID.ToString() == key) > 0 ? 0 : 100000;
        }
    }
}
