/*
 * Gives view models property-change notification: a subclass calls OnPropertyChanged from a
 * setter, and subscribers receive the changed property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ICareFone.ViewModel
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property setter can call this
        /// with no argument; with no subscribers, nothing is raised.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
