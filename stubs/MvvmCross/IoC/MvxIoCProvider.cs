// Stands in for MvvmCross 7.1's IoC container (MvxIoCProvider).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.IoC
{
    /// <summary>
    /// A container keeping, for each registered type, the function that yields its instance.
    /// Singletons are made once (thread-safe); types are constructed on each Resolve.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        /// <summary>
        /// Makes a fresh, empty container the one Mvx.IoCProvider returns.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            // This stub always makes a new, empty container, while MvvmCross's Initialize returns
            // the existing container when one has already been initialized.
            var provider = new MvxIoCProvider();
            Mvx.IoCProvider = provider;
            return provider;
        }

        public T Resolve<T>() where T : class
        {
            if (!TryGetResolver(typeof(T), out var resolver))
            {
                // An unregistered type throws InvalidOperationException in this stub, where
                // MvvmCross throws its own MvxIoCResolveException.
                throw new InvalidOperationException($"MvxIoCProvider: nothing is registered for {typeof(T).FullName}");
            }
            return (T)resolver();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            if (TryGetResolver(typeof(T), out var resolver))
            {
                resolved = (T)resolver();
                return true;
            }
            resolved = null;
            return false;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException($"MvxIoCProvider: {type.FullName} has no public constructor");
            }

            var arguments = constructor.GetParameters().Select(p => ResolveParameter(type, p)).ToArray();
            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => SetResolver(typeof(TInterface), () => theObject);

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            var instance = new Lazy<object>(() => theConstructor());
            SetResolver(typeof(TInterface), () => instance.Value);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            var instance = new Lazy<object>(() => IoCConstruct(typeof(TType)));
            SetResolver(typeof(TInterface), () => instance.Value);
        }

        public void RegisterType<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom
            => SetResolver(typeof(TFrom), () => IoCConstruct(typeof(TTo)));

        private object ResolveParameter(Type constructedType, ParameterInfo parameter)
        {
            if (TryGetResolver(parameter.ParameterType, out var resolver))
            {
                return resolver();
            }
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            throw new InvalidOperationException(
                $"MvxIoCProvider: cannot construct {constructedType.FullName}: nothing is registered for its parameter {parameter.Name} ({parameter.ParameterType.FullName})");
        }

        private bool TryGetResolver(Type type, out Func<object> resolver)
        {
            lock (_lock)
            {
                return _resolvers.TryGetValue(type, out resolver);
            }
        }

        private void SetResolver(Type type, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[type] = resolver;
            }
        }
    }
}
