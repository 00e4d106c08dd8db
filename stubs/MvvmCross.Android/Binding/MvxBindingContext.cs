// Stands in for MvvmCross 7.1's Android platform: the binding context of a view (its data context
// and the bindings made against it).
using System;
using System.Collections.Generic;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// The source every binding of a view reads from (its view model), and those bindings.
    /// </summary>
    public interface IMvxBindingContext
    {
        /// <summary>
        /// Setting it moves every binding to the new source.
        /// </summary>
        object DataContext { get; set; }

        event EventHandler DataContextChanged;

        void RegisterBinding(IDisposable binding);

        /// <summary>
        /// Disposes every binding, so the source no longer reaches the view.
        /// </summary>
        void ClearAllBindings();
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
    }

    public class MvxAndroidBindingContext : IMvxAndroidBindingContext
    {
        private readonly List<IDisposable> _bindings = new List<IDisposable>();
        private object _dataContext;

        public MvxAndroidBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void RegisterBinding(IDisposable binding) => _bindings.Add(binding);

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
            {
                binding.Dispose();
            }
            _bindings.Clear();
        }
    }
}
