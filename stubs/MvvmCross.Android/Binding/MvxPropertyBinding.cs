// Stands in for MvvmCross 7.1's Android platform: a live binding from a source property path to a
// view's property (two-way for EditText.Text and CompoundButton.Checked, Click for commands).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// Follows the source path through INotifyPropertyChanged at every level: any change on the way
    /// re-reads the path on the main thread and updates the target.
    /// </summary>
    internal sealed class MvxPropertyBinding : IDisposable
    {
        private const string Click = "Click";

        private readonly IMvxBindingContext _context;
        private readonly object _target;
        private readonly string _targetName;
        private readonly string[] _sourcePath;
        private readonly IMvxValueConverter _converter;
        private readonly object _fallback;
        private readonly PropertyInfo _targetProperty;
        private readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private ICommand _command;
        private bool _updatingTarget;
        private bool _disposed;

        internal MvxPropertyBinding(IMvxBindingContext context, object target, string targetName, string[] sourcePath,
            IMvxValueConverter converter, object fallback)
        {
            _context = context;
            _target = target;
            // The default target here is fixed: Click for any Button, else Text. MvvmCross instead
            // looks the default up per view type from a registry, where for example a
            // CompoundButton (itself a Button) defaults to Checked, while this stub binds it to
            // Click.
            _targetName = targetName ?? (target is Button ? Click : "Text");
            _sourcePath = sourcePath;
            _converter = converter;
            _fallback = fallback;

            if (_targetName == Click && _target is View clickable)
            {
                clickable.Click += OnClick;
            }
            else
            {
                // Only properties bind (a field name finds nothing, as in MvvmCross, and the binding
                // does nothing).
                _targetProperty = FindProperty(target.GetType(), _targetName);
                if (_targetProperty == null)
                {
                    // This stub reports binding problems on the standard error stream. MvvmCross
                    // reports them through its own binding log.
                    Console.Error.WriteLine($"MvxBind: {target.GetType().Name} has no property {_targetName}; binding skipped");
                }
            }

            if (_targetName == "Text" && _target is EditText editText)
            {
                editText.AfterTextChanged += OnTargetChanged;
            }
            else if (_targetName == "Checked" && _target is CompoundButton compoundButton)
            {
                compoundButton.CheckedChange += OnTargetChanged;
            }

            _context.DataContextChanged += OnDataContextChanged;
            Attach();
        }

        private bool IsTwoWay => (_targetName == "Text" && _target is EditText) || (_targetName == "Checked" && _target is CompoundButton);

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _context.DataContextChanged -= OnDataContextChanged;
            Unsubscribe();
            SetCommand(null);
            if (_target is View view && _targetName == Click)
            {
                view.Click -= OnClick;
            }
            if (_target is EditText editText)
            {
                editText.AfterTextChanged -= OnTargetChanged;
            }
            if (_target is CompoundButton compoundButton)
            {
                compoundButton.CheckedChange -= OnTargetChanged;
            }
        }

        private void OnDataContextChanged(object sender, EventArgs e) => Attach();

        /// <summary>
        /// Walks the path from the data context, listening to each object on it, and pushes the value
        /// found (or the fallback when a step is null) to the target.
        /// </summary>
        private void Attach()
        {
            if (_disposed)
            {
                return;
            }
            Unsubscribe();
            object current = _context.DataContext;
            var resolved = true;
            foreach (var name in _sourcePath)
            {
                if (current == null)
                {
                    resolved = false;
                    break;
                }
                if (current is INotifyPropertyChanged notifying)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            RunOnMainThread(Attach);
                        }
                    };
                    notifying.PropertyChanged += handler;
                    _subscriptions.Add((notifying, handler));
                }
                current = FindProperty(current.GetType(), name)?.GetValue(current);
            }

            UpdateTarget(resolved, current);
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
            {
                source.PropertyChanged -= handler;
            }
            _subscriptions.Clear();
        }

        private void UpdateTarget(bool resolved, object value)
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                if (_targetName == Click)
                {
                    SetCommand(value as ICommand);
                    return;
                }
                if (_targetProperty == null || !_targetProperty.CanWrite)
                {
                    return;
                }

                var targetType = _targetProperty.PropertyType;
                if (!resolved)
                {
                    value = _fallback;
                }
                else if (_converter != null)
                {
                    value = _converter.Convert(value, targetType, null, CultureInfo.CurrentUICulture);
                }
                value = ChangeType(value, targetType);

                // A two-way view keeps what it shows when it already matches (no echo while typing).
                if (IsTwoWay && Equals(_targetProperty.GetValue(_target), value))
                {
                    return;
                }
                _updatingTarget = true;
                _targetProperty.SetValue(_target, value);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"MvxBind: problem binding {string.Join(".", _sourcePath)} to {_target.GetType().Name}.{_targetName}: {e}");
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        /// <summary>
        /// Two-way: the view's new value goes back along the path into the source.
        /// </summary>
        private void OnTargetChanged(object sender, EventArgs e)
        {
            if (_updatingTarget || _targetProperty == null || _sourcePath.Length == 0)
            {
                return;
            }

            object owner = _context.DataContext;
            for (var i = 0; i < _sourcePath.Length - 1 && owner != null; i++)
            {
                owner = FindProperty(owner.GetType(), _sourcePath[i])?.GetValue(owner);
            }
            var sourceProperty = owner == null ? null : FindProperty(owner.GetType(), _sourcePath[_sourcePath.Length - 1]);
            if (sourceProperty == null || !sourceProperty.CanWrite)
            {
                return;
            }

            var value = _targetProperty.GetValue(_target);
            if (_converter != null)
            {
                value = _converter.ConvertBack(value, sourceProperty.PropertyType, null, CultureInfo.CurrentUICulture);
            }
            sourceProperty.SetValue(owner, ChangeType(value, sourceProperty.PropertyType));
        }

        private void SetCommand(ICommand command)
        {
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }
            _command = command;
            if (_command != null)
            {
                _command.CanExecuteChanged += OnCanExecuteChanged;
            }
            OnCanExecuteChanged(this, EventArgs.Empty);
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (_target is View view)
            {
                RunOnMainThread(() => view.Enabled = _command == null || _command.CanExecute(null));
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        /// <summary>
        /// The public instance property of that name declared nearest to the type (a property hidden
        /// with new is not ambiguous).
        /// </summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        private static object ChangeType(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return value.ToString();
            }
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsEnum ? Enum.ToObject(underlying, value) : System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
        }

        private static void RunOnMainThread(Action action)
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxMainThreadAsyncDispatcher dispatcher) && !dispatcher.IsOnMainThread)
            {
                dispatcher.ExecuteOnMainThreadAsync(action);
            }
            else
            {
                action();
            }
        }
    }
}
