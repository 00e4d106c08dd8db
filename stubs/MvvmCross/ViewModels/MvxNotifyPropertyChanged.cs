// Stands in for MvvmCross 7.1's MvxNotifyPropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// INotifyPropertyChanged whose events are raised on the main thread when a dispatcher is
    /// registered.
    /// </summary>
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises for the property the expression names, e.g. <c>RaisePropertyChanged(() => Name)</c>.
        /// </summary>
        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            return RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            return MvxMainThread.Run(() => PropertyChanged?.Invoke(this, changedArgs));
        }

        /// <summary>
        /// Stores the value and raises for the property when it differs from the stored one.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
