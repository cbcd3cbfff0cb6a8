/*
 * Contact data is turned into BackupContactInfo items appended to a caller-supplied list, by one
 * of two routes. ContactParse deserializes a small JSON message whose contact_file_path array
 * names files. It reads each file as Contacts_JsonFileInfo and passes every Contacts_Info through
 * ConvertContact. ConvertContact normalizes each label with LabelConvertForContact, then derives a
 * type from that result with TypeConvertForContact. TSContactParse skips JSON and loads a
 * serialized wrapper list from Contacts.xml under a per-instance path, so SetiTunesBackupPath must
 * be called before ParseJsonInfo for that path to take effect. The remaining classes only mirror
 * the JSON shape for the deserializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using ICareFone.ViewModel.Helpers;
using TSCommonHelper = TS.Common.Helper;
using TSFoundContact = TS.Foundation.Data.Contact;
using TSFoundHelper = TS.Foundation.Helper;
using TSFoundData = TS.Foundation.Data;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// The top-level JSON lists the paths of files that each hold a Contacts_JsonFileInfo.
    /// </summary>
    public class Contact_JsonMessageInfo
    {
        /// <summary>
        /// Each entry is checked with File.Exists and then deserialized on its own, in array order,
        /// so contacts come out grouped by file.
        /// </summary>
        public string[] contact_file_path { get; set; }
        /// <summary>
        /// ParseJsonInfo never reads this count; the loop is driven only by contact_file_path.
        /// </summary>
        public int contact_num { get; set; }
    }

    public class Contacts_JsonFileInfo
    {
        /// <summary>
        /// Iterated in order by ParseJsonInfo; a null array makes the whole file contribute
        /// nothing.
        /// </summary>
        public Contacts_Info[] contacts_info { get; set; }
        /// <summary>
        /// Not read during conversion.
        /// </summary>
        public int size { get; set; }
    }

    public class Contacts_Info
    {
        /// <summary>
        /// AlternateBirthday and alt_birthday_type are not carried into the wrapper by
        /// ConvertContact; only Birthday is.
        /// </summary>
        public string AlternateBirthday { get; set; }

        public string Birthday { get; set; }

        public string First { get; set; }

        public string Last { get; set; }

        public string Note { get; set; }

        public string Organization { get; set; }

        public string Prefix { get; set; }

        /// <summary>
        /// Copied as ContactID, the only integer identifier the wrapper receives.
        /// </summary>
        public int ROWID { get; set; }

        public string Suffix { get; set; }

        public Address_Info[] address_info { get; set; }

        public int alt_birthday_type { get; set; }

        public Date_Info[] date_info { get; set; }

        public Email_Info[] email_info { get; set; }

        /// <summary>
        /// guid is not copied; ROWID is the identifier used.
        /// </summary>
        public string guid { get; set; }

        public Im_Info[] im_info { get; set; }

        /// <summary>
        /// Only the value 1 drops the contact; 0, 2 or any other value keeps it.
        /// </summary>
        public int is_deleted { get; set; }

        public Phone_Info[] phone_info { get; set; }

        public Relate_Name_Info[] relate_name_info { get; set; }

        public Social_Info[] social_info { get; set; }

        public Url_Info[] url_info { get; set; }
        public string Nickname { get; set; }
        public string Middle { get; set; }
        public string JobTitle { get; set; }
        /// <summary>
        /// image_path is the fallback headshot source when thumb_path is empty.
        /// </summary>
        public string image_path { get; set; }
        public string thumb_path { get; set; }
        public string Department { get; set; }
    }

    public class Address_Info
    {
        public int UID { get; set; }

        public Entry_N_Key[] entry_n_key { get; set; }

        public int is_deleted { get; set; }

        /// <summary>
        /// Only label_name feeds the converted Label and Type; the numeric label, property and UID
        /// are not read by ConvertContact.
        /// </summary>
        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }
    }

    /// <summary>
    /// entry_key names the address field and entry holds its text; ConvertContact matches entry_key
    /// against Country, CountryCode, State, City, SubLocality, Street and ZIP.
    /// </summary>
    public class Entry_N_Key
    {
        public string entry { get; set; }

        public string entry_key { get; set; }
    }

    public class Date_Info
    {
        public string date { get; set; }

        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }
    }

    public class Email_Info
    {
        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }

        public string value { get; set; }
    }

    public class Im_Info
    {
        public int UID { get; set; }

        /// <summary>
        /// Entries here are matched on the keys service and username only.
        /// </summary>
        public Entry_N_Key1[] entry_n_key { get; set; }

        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }
    }

    public class Entry_N_Key1
    {
        public string entry { get; set; }

        public string entry_key { get; set; }
    }

    public class Phone_Info
    {
        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }

        public string value { get; set; }
        /// <summary>
        /// tag is not read; only value and label_name reach the phone wrapper.
        /// </summary>
        public string tag { get; set; }
    }

    public class Relate_Name_Info
    {
        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// ConvertContact never reads social_info, so social entries are not carried into the wrapper.
    /// </summary>
    public class Social_Info
    {
        public int UID { get; set; }

        public Entry_N_Key2[] entry_n_key { get; set; }

        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }
    }

    /// <summary>
    /// Used only by Social_Info, whose entries are not converted.
    /// </summary>
    public class Entry_N_Key2
    {
        public string entry { get; set; }

        public string entry_key { get; set; }
    }

    public class Url_Info
    {
        public int is_deleted { get; set; }

        public int label { get; set; }

        public string label_name { get; set; }

        public int property { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// Reads the listed contact files in order and appends one BackupContactInfo per kept contact.
    /// Contacts are neither sorted nor deduplicated.
    /// </summary>
    public class ContactParse : DataParseBase
    {
        /// <summary>
        /// Items are only appended; the list is never cleared, so entries from an earlier call stay
        /// in front.
        /// </summary>
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> contacts)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Contact_JsonMessageInfo callbackinfo = null;
            try
            {
                // On an exception callbackinfo stays null and the check below returns without
                // adding anything.
                callbackinfo = TSFoundHelper.SerializableHelper.JsonDerialize<Contact_JsonMessageInfo>(info);
            }
            catch (Exception ex)
            {
                TSFoundHelper.LoggerHelper.Error("ContactParse.ParseJsonInfo, Exeception info:", ex);
                TSFoundHelper.LoggerHelper.Info("ContactParse.ParseJsonInfo, json info = " + info);
            }

            // A message that deserializes but has no file list is treated the same as a failed
            // parse.
            if (callbackinfo == null || callbackinfo.contact_file_path == null)
            {
                return;
            }

            foreach (var item in callbackinfo.contact_file_path)
            {
                // Empty or nonexistent paths are skipped, so one missing file does not stop the
                // rest.
                if (string.IsNullOrEmpty(item) || !File.Exists(item))
                {
                    continue;
                }

                // Each listed file is read from disk and deserialized as a whole
                // Contacts_JsonFileInfo.
                Contacts_JsonFileInfo contactFile = TSFoundHelper.SerializableHelper.JsonFileDerialize<Contacts_JsonFileInfo>(item);
                // A file that yields nothing, or that has no contacts_info, is skipped.
                if (contactFile == null || contactFile.contacts_info == null)
                {
                    continue;
                }

                foreach (var jsonContact in contactFile.contacts_info)
                {
                    // A null result means the entry was null or flagged deleted, and it is simply
                    // skipped.
                    TSFoundContact.ContactInfoWrapper contactInfo = this.ConvertContact(jsonContact);
                    if (contactInfo != null)
                    {
                        BackupContactInfo itme = new BackupContactInfo() { Info = contactInfo };
                        contacts.Add(itme);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null contact or one with is_deleted equal to 1. Otherwise it returns
        /// a wrapper with every sub-entry not flagged deleted copied in.
        /// </summary>
        private TSFoundContact.ContactInfoWrapper ConvertContact(Contacts_Info jsonContact)
        {
            // Checked first so that a deleted contact costs no image read or sub-list work.
            if (jsonContact == null || jsonContact.is_deleted == 1)
            {
                return null;
            }

            TSFoundContact.ContactInfoWrapper contact = new TSFoundContact.ContactInfoWrapper();

            // Stays empty when both paths are empty, which skips the image read below.
            string iconPath = string.Empty;
            // The thumbnail is preferred. The full image is used only when thumb_path is empty.
            if (!string.IsNullOrEmpty(jsonContact.thumb_path))
            {
                iconPath = jsonContact.thumb_path;
            }
            else if (!string.IsNullOrEmpty(jsonContact.image_path))
            {
                iconPath = jsonContact.image_path;
            }

            // The bytes come from FileStreamHelper.GetImageByte on whichever path won above.
            if (!string.IsNullOrEmpty(iconPath))
            {
                // Without either path no headshot is set.
                contact.Headshot = FileStreamHelper.GetImageByte(iconPath);
            }

            if (!string.IsNullOrWhiteSpace(jsonContact.Birthday))
            {
                string birthdayStrShow = string.Empty;
                try
                {
                    // Parsing uses the invariant culture, so the result does not depend on the
                    // machine's regional settings.
                    DateTime birthday = DateTime.Parse(jsonContact.Birthday, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    // Year 1604 selects the month-day form: "1604-03-15" shows as "03-15", while
                    // "1990-03-15" shows as "1990-03-15".
                    if (birthday.Year != 1604)
                    {
                        birthdayStrShow = birthday.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        birthdayStrShow = birthday.ToString("MM-dd");
                    }
                }
                catch { }

                // Birthday is stored formatted, or as the raw string from the JSON when it cannot be parsed.
                contact.Birthday = string.IsNullOrEmpty(birthdayStrShow) ? jsonContact.Birthday : birthdayStrShow;
            }

            // Plain copies; null values in the JSON stay null on the wrapper.
            contact.Note = jsonContact.Note;
            contact.Suffix = jsonContact.Suffix;
            contact.Prefix = jsonContact.Prefix;
            contact.NickName = jsonContact.Nickname;
            contact.LastName = jsonContact.Last;
            contact.MiddleName = jsonContact.Middle;

            contact.FirstName = jsonContact.First;
            contact.Company = jsonContact.Organization;
            contact.ContactID = jsonContact.ROWID;

            contact.Job = jsonContact.JobTitle;
            contact.Department = jsonContact.Department;

            // Each list is created only when its source array is non-empty, so a contact with no
            // emails keeps Emails as the wrapper sets it. A list can still end up empty when every
            // entry is flagged deleted.
            if (jsonContact.im_info != null && jsonContact.im_info.Length > 0)
            {
                // Created once per contact before filtering, so all non-deleted IMs share this
                // list.
                contact.IMs = new List<TSFoundContact.IMInfoWrapper>();
                foreach (var imInfo in jsonContact.im_info)
                {
                    if (imInfo == null || imInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.IMInfoWrapper info = new TSFoundContact.IMInfoWrapper();
                    // Type is derived from the converted label, so it is either a label that
                    // occurs in the typelist or other.
                    info.Label = this.LabelConvertForContact(imInfo.label_name);
                    // Uses info.Label, the already stripped label, rather than the raw label_name.
                    info.Type = this.TypeConvertForContact(info.Label);

                    // An IM without entry_n_key is not added. Keys other than service and username
                    // are ignored, and a repeated key overwrites the earlier value.
                    if (imInfo.entry_n_key != null)
                    {
                        foreach (var entry_key in imInfo.entry_n_key)
                        {
                            if (entry_key != null)
                            {
                                if (entry_key.entry_key == "service")
                                {
                                    info.Service = entry_key.entry;
                                }
                                else if (entry_key.entry_key == "username")
                                {
                                    info.User = entry_key.entry;
                                }
                            }
                        }
                        // Added whenever entry_n_key is present, even as an empty array, in which
                        // case Service and User stay unset.
                        contact.IMs.Add(info);
                    }
                }
            }

            if (jsonContact.date_info != null && jsonContact.date_info.Length > 0)
            {
                // Same pattern as IMs: the list exists only when date_info has at least one
                // element.
                contact.Dates = new List<TSFoundContact.DateInfoWrapper>();
                foreach (var dateInfo in jsonContact.date_info)
                {
                    if (dateInfo == null || dateInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.DateInfoWrapper info = new TSFoundContact.DateInfoWrapper();
                    info.Label = this.LabelConvertForContact(dateInfo.label_name);
                    info.Type = this.TypeConvertForContact(info.Label);

                    // Copied verbatim; unlike Birthday, these date strings are not parsed or
                    // reformatted.
                    info.Date = dateInfo.date;

                    contact.Dates.Add(info);
                }
            }

            if (jsonContact.url_info != null && jsonContact.url_info.Length > 0)
            {
                contact.Urls = new List<TSFoundContact.UrlInfoWrapper>();
                foreach (var urlInfo in jsonContact.url_info)
                {
                    if (urlInfo == null || urlInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.UrlInfoWrapper info = new TSFoundContact.UrlInfoWrapper();
                    info.Label = this.LabelConvertForContact(urlInfo.label_name);
                    info.Type = this.TypeConvertForContact(info.Label);
                    // The URL string is stored as given, with no validation.
                    info.Url = urlInfo.value;


                    contact.Urls.Add(info);
                }
            }

            if (jsonContact.address_info != null && jsonContact.address_info.Length > 0)
            {
                // Address lists follow the same rule: allocated only for a non-empty address_info
                // array.
                contact.Addresses = new List<TSFoundContact.AddressInfoWrapper>();
                foreach (var addressInfo in jsonContact.address_info)
                {
                    if (addressInfo == null || addressInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.AddressInfoWrapper info = new TSFoundContact.AddressInfoWrapper();
                    info.Label = this.LabelConvertForContact(addressInfo.label_name);
                    info.Type = this.TypeConvertForContact(info.Label);

                    // An address without entry_n_key is not added. Keys match case-sensitively.
                    // SubLocality and unknown keys are read but not stored, and a repeated key
                    // keeps its last value.
                    if (addressInfo.entry_n_key != null)
                    {
                        foreach (var entry_key in addressInfo.entry_n_key)
                        {
                            if (entry_key != null)
                            {
                                if (entry_key.entry_key == "Country")
                                {
                                    info.Country = entry_key.entry;
                                }
                                else if (entry_key.entry_key == "CountryCode")
                                {
                                    info.CountryCode = entry_key.entry;
                                }
                                else if (entry_key.entry_key == "State")
                                {
                                    info.State = entry_key.entry;
                                }
                                else if (entry_key.entry_key == "City")
                                {
                                    info.City = entry_key.entry;
                                }
                                else if (entry_key.entry_key == "SubLocality")
                                {
                                }
                                else if (entry_key.entry_key == "Street")
                                {
                                    info.Street = entry_key.entry;
                                }
                                else if (entry_key.entry_key == "ZIP")
                                {
                                    info.PostalCode = entry_key.entry;
                                }
                            }
                        }
                        // Added once entry_n_key exists, so an address whose keys are all
                        // unrecognized is kept with only Label and Type set.
                        contact.Addresses.Add(info);
                    }
                }
            }

            if (jsonContact.relate_name_info != null && jsonContact.relate_name_info.Length > 0)
            {
                contact.Relateds = new List<TSFoundContact.RelatedInfoWrapper>();
                foreach (var relatedInfo in jsonContact.relate_name_info)
                {
                    if (relatedInfo == null || relatedInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.RelatedInfoWrapper info = new TSFoundContact.RelatedInfoWrapper();
                    info.Label = this.LabelConvertForContact(relatedInfo.label_name);
                    info.Type = this.TypeConvertForContact(info.Label);

                    // The related person's name is taken from value as is.
                    info.Related = relatedInfo.value;

                    contact.Relateds.Add(info);
                }
            }

            if (jsonContact.email_info != null && jsonContact.email_info.Length > 0)
            {
                contact.Emails = new List<TSFoundContact.EmailInfoWrapper>();
                foreach (var emailInfo in jsonContact.email_info)
                {
                    if (emailInfo == null || emailInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.EmailInfoWrapper info = new TSFoundContact.EmailInfoWrapper();

                    // The address text is copied without any format check.
                    info.Email = emailInfo.value;
                    info.Label = this.LabelConvertForContact(emailInfo.label_name);
                    info.Type = this.TypeConvertForContact(info.Label);

                    contact.Emails.Add(info);
                }
            }

            if (jsonContact.phone_info != null && jsonContact.phone_info.Length > 0)
            {
                contact.PhoneNumbers = new List<TSFoundContact.PhoneNumberInfoWrapper>();
                foreach (var phoneInfo in jsonContact.phone_info)
                {
                    if (phoneInfo == null || phoneInfo.is_deleted == 1)
                    {
                        continue;
                    }

                    TSFoundContact.PhoneNumberInfoWrapper info = new TSFoundContact.PhoneNumberInfoWrapper();

                    // The number is stored verbatim, with no normalization of spaces or
                    // punctuation.
                    info.Number = phoneInfo.value;
                    info.Label = this.LabelConvertForContact(phoneInfo.label_name);
                    info.Type = this.TypeConvertForContact(info.Label);

                    contact.PhoneNumbers.Add(info);
                }
            }

            // Sub-lists for categories that had no entries remain as the wrapper's constructor
            // left them.
            return contact;
        }

        /// <summary>
        /// Strips the _$!&lt; and &gt;!$_ markers, so _$!&lt;Mobile&gt;!$_ becomes Mobile and
        /// _$!&lt;HomeFAX&gt;!$_ becomes HOME FAX. WorkFAX becomes WORK FAX, null or blank becomes
        /// other, and any other label passes through unchanged.
        /// </summary>
        private string LabelConvertForContact(string labelContent)
        {
            // Null or whitespace skips Replace to avoid a call on null, and then falls through to
            // "other" below. Markers are removed wherever they occur, so "_$!<Home>!$_" becomes
            // "Home".
            string label = string.IsNullOrWhiteSpace(labelContent) ? labelContent : labelContent.Replace("_$!<", "").Replace(">!$_", "");

            // The FAX comparisons are case-sensitive and run after stripping, so "workfax" stays
            // "workfax".
            if (label == "WorkFAX")
            {
                label = "WORK FAX";
            }
            else if (label == "HomeFAX")
            {
                label = "HOME FAX";
            }
            else if (string.IsNullOrWhiteSpace(label))
            {
                label = "other";
            }

            return label;
        }

        /// <summary>
        /// Returns the label itself when its lowercase form occurs in the backslash-separated
        /// typelist, otherwise other. HOME FAX lowercases to home fax and is returned as HOME FAX,
        /// while Custom returns other.
        /// </summary>
        private string TypeConvertForContact(string lable)
        {
            // Default for blank labels and for labels not found in the list.
            string type = "other";
            if (string.IsNullOrWhiteSpace(lable))
            {
                return type;
            }
            // Contains is a substring test on this whole string, not a per-item match. "Fax"
            // lowercases to "fax", which occurs inside "home fax", so it returns "Fax".
            string typelist = "mobile\\home\\work\\main\\home fax\\work fax\\pager\\other";
            // The blank check above guarantees a non-null argument, so the null-conditional never
            // yields null here.
            if (typelist.Contains(lable?.ToLower()))
            {
                // The original casing is kept, so "Home" returns "Home", not "home".
                type = lable;
            }
            return type;
        }
    }
    /// <summary>
    /// Reads contacts from the Contacts.xml file under the backup path. The info argument is not
    /// read.
    /// </summary>
    public class TSContactParse : DataParseBase
    {
        /// <summary>
        /// Per-instance state; only SetiTunesBackupPath changes it, and ParseJsonInfo reads it on
        /// every call.
        /// </summary>
        private string backupPath = string.Empty;
        /// <summary>
        /// Combined with backupPath, for example "D:\Backup" gives
        /// "D:\Backup\Contacts\Contacts.xml".
        /// </summary>
        private string relativePath = @"Contacts\Contacts.xml";

        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> contacts)
        {
            // With no path set, backupPath is empty, so the file is looked up relative to the
            // working directory.
            string outputFilePath = Path.Combine(backupPath, relativePath);
            if (!File.Exists(outputFilePath))
            {
                return;
            }

            // The empty list is discarded when the LoadXml result is assigned.
            List<TSFoundContact.ContactInfoWrapper> contactList = new List<TSFoundContact.ContactInfoWrapper>();
            // The empty list only supplies the type for LoadXml and is replaced by its result.
            contactList = (List<TSFoundContact.ContactInfoWrapper>)TSCommonHelper.ObjSerializer.LoadXml(outputFilePath, contactList.GetType());

            // A null result from LoadXml adds nothing.
            if (contactList == null)
            {
                return;
            }

            // XML entries are already wrappers, so no deleted-flag filtering or label conversion
            // happens on this path.
            foreach (TSFoundContact.ContactInfoWrapper one in contactList)
            {
                if (one != null)
                {
                    // Null wrappers from the XML are skipped; every other one is appended in file
                    // order.
                    contacts.Add(new BackupContactInfo { Info = one });
                }
            }
        }

        /// <summary>
        /// Null or empty keeps the previous path. Any other value is stored even if the directory
        /// is missing, and the result is true only when the directory exists.
        /// </summary>
        public bool SetiTunesBackupPath(string backupPath)
        {
            // Stays false both for a rejected argument and for a stored path whose directory does
            // not exist.
            bool ret = false;
            if (string.IsNullOrEmpty(backupPath))
            {
                return ret;
            }

            // Stored before the existence check, so a later ParseJsonInfo uses this path even when
            // false was returned.
            this.backupPath = backupPath;
            if (Directory.Exists(this.backupPath))
            {
                ret = true;
            }

            return ret;
        }
    }
}
