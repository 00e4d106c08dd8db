using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Base for item wrappers that tell bound views about changed properties by name.
    /// </summary>
    public abstract class ExtendedBindableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the name of the member the expression reads, e.g.
        /// () => IsSelected gives "IsSelected".
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = (property.Body as MemberExpression)?.Member.Name;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
