using System;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ICareFone.ViewModel
{
    /// <summary>
    /// Base of the view data: raises PropertyChanged for a property named by a lambda, on the UI
    /// thread when ExcuteOnUI is set.
    /// </summary>
    public class NotifyModelBase : BaseModel
    {
        /// <summary>
        /// Runs an action on the UI thread; the program sets it at start.
        /// </summary>
        public static Action<Action> ExcuteOnUI { get; set; }

        /// <summary>
        /// For p => Property, where the lambda reads a property of this object; chosen over the
        /// form below whenever both fit.
        /// </summary>
        [OverloadResolutionPriority(1)]
        protected void OnPropertyChanged<TValue>(Expression<Func<object, TValue>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            Raise(((MemberExpression)body).Member.Name);
        }

        /// <summary>
        /// For p => p.Property, where p stands for this object.
        /// </summary>
        protected void OnPropertyChanged(Func<dynamic, object> property)
        {
            NameRecorder recorder = new NameRecorder();
            property(recorder);
            Raise(recorder.Name);
        }

        private void Raise(string propertyName)
        {
            if (ExcuteOnUI != null)
            {
                ExcuteOnUI(() => OnPropertyChanged(propertyName));
            }
            else
            {
                OnPropertyChanged(propertyName);
            }
        }

        private class NameRecorder : DynamicObject
        {
            public string Name { get; private set; }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                Name = binder.Name;
                result = null;
                return true;
            }
        }
    }
}
