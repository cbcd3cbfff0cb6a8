/*
 * Holds bindable state for one progress row: text fields, a numeric value, a list of tips, an
 * image path and a ProgressState. Each setter stores its value and raises a change notification
 * through NotifyModelBase's lambda form, even when the value has not changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ICareFone.ViewModel;

namespace iCareFone4SocialApp.ViewDataModels
{
    public class ProgressInfo:NotifyModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(p => Title);
            }
        }

        private string _titleRight;
        public string TitleRight
        {
            get { return _titleRight; }
            set
            {
                _titleRight = value;
                OnPropertyChanged(p => TitleRight);
            }
        }

        private string _tipMain;
        public string TipMain
        {
            get { return _tipMain; }
            set
            {
                _tipMain = value;
                OnPropertyChanged(p => TipMain);
            }
        }

        /// <summary>
        /// Progress and Progress2 start as empty strings, while the other text fields start as
        /// null.
        /// </summary>
        private string _progress=string.Empty;
        public string Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged(p => Progress);
            }
        }

        /// <summary>
        /// The value is stored as given; nothing here limits its range.
        /// </summary>
        private double _progressValue;
        public double ProgressValue
        {
            get { return _progressValue; }
            set
            {
                _progressValue = value;
                OnPropertyChanged(p => ProgressValue);
            }
        }

        private string _progress2 = string.Empty;
        public string Progress2
        {
            get { return _progress2; }
            set
            {
                _progress2 = value;
                OnPropertyChanged(p => Progress2);
            }
        }

        /// <summary>
        /// The collection is get-only, so bindings follow item additions and removals, never a swap
        /// to a new collection.
        /// </summary>
        public ObservableCollection<string> Tips { get; } = new ObservableCollection<string>();

        private ProgressState _state;
        public ProgressState State
        {
            get { return _state; }
            set
            {
                // IsWaiting, IsWorking and IsFinished are computed from State and have no setters,
                // so they are notified here. Any new derived flag must be added to this list.
                _state = value;
                OnPropertyChanged(p => State);
                OnPropertyChanged(p => IsWaiting);
                OnPropertyChanged(p => IsWorking);
                OnPropertyChanged(p => IsFinished);
            }
        }
        /// <summary>
        /// At most one of the three flags is true at a time. A State that matches none of them
        /// leaves all three false.
        /// </summary>
        public bool IsWorking
        {
            get { return State == ProgressState.Working; }
        }
        public bool IsWaiting
        {
            get { return State == ProgressState.Waiting; }
        }
        public bool IsFinished
        {
            get { return State == ProgressState.Finished; }
        }

        private string _imagePath;
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                OnPropertyChanged(p => ImagePath);
            }
        }
    }
}
