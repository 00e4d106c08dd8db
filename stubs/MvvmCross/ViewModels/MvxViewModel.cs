// Stands in for MvvmCross 7.1's MvxViewModel, MvxViewModel<TParameter>, MvxViewModelResult<TResult> and MvxViewModel<TParameter,TResult>.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Base view model: every lifecycle step is an empty virtual the subclass may override.
    /// </summary>
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated()
        {
        }

        public virtual void ViewAppearing()
        {
        }

        public virtual void ViewAppeared()
        {
        }

        public virtual void ViewDisappearing()
        {
        }

        public virtual void ViewDisappeared()
        {
        }

        public virtual void ViewDestroy(bool viewFinishing = true)
        {
        }

        public void Init(IMvxBundle parameters)
        {
            InitFromBundle(parameters);
        }

        public virtual void Start()
        {
        }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Calls each public Init method of the subclass with the bundle's values matched by
        /// parameter name; a missing value gives the parameter's default.
        /// </summary>
        protected virtual void InitFromBundle(IMvxBundle parameters)
        {
            var methods = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == nameof(Init)
                    && !m.GetParameters().Any(p => p.ParameterType == typeof(IMvxBundle)));
            foreach (var method in methods)
            {
                var arguments = method.GetParameters().Select(p => ReadBundleValue(parameters, p)).ToArray();
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        private static object ReadBundleValue(IMvxBundle bundle, ParameterInfo parameter)
        {
            if (bundle?.Data == null || !bundle.Data.TryGetValue(parameter.Name, out var text) || text == null)
            {
                if (parameter.HasDefaultValue)
                {
                    return parameter.DefaultValue;
                }
                return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            }

            var type = Nullable.GetUnderlyingType(parameter.ParameterType) ?? parameter.ParameterType;
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    /// <summary>
    /// A view model returning a result; when its view is destroyed before a result is given, the
    /// pending navigation is cancelled and the navigator gets the default.
    /// </summary>
    public abstract class MvxViewModelResult<TResult> : MvxViewModel, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted)
            {
                CloseCompletionSource.TrySetCanceled();
            }
            base.ViewDestroy(viewFinishing);
        }
    }

    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
    }
}
