/*
 * A bindable history entry holding a URL, domain, title, type and tag. Each setter stores its
 * value and raises a change notification under the property's own name. No field is derived from
 * another, so callers fill each one.
 */
using System;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupSafariHistoryInfo : SelectableItemBase
    {
        private string _url;
        private string _domain;
        private string _title;
        private int _type;
        private string _tag;

        public string Url
        {
            get { return _url; }
            set { _url = value; OnPropertyChanged("Url"); }
        }
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; OnPropertyChanged("Domain"); }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }
        public int Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }
        public string Tag
        {
            get { return _tag; }
            set { _tag = value; OnPropertyChanged("Tag"); }
        }
    }
}
