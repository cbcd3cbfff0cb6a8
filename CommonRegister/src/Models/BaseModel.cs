/*
 * Base for bindable models, raising INotifyPropertyChanged events for data-bound views.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonRegister.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        #region 修改通知
        //属性修改的处理程序
        public event PropertyChangedEventHandler PropertyChanged;
        //属性修改
        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // Omitting the name passes the caller's member name; with no subscribers nothing is
            // raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
