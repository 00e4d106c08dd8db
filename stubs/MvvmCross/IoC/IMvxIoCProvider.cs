// Stands in for MvvmCross 7.1's IMvxIoCProvider.
using System;

namespace MvvmCross.IoC
{
    /// <summary>
    /// The container: registrations by interface, resolution, and construction with constructor
    /// injection.
    /// </summary>
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        bool TryResolve<T>(out T resolved) where T : class;

        /// <summary>
        /// Creates an instance of the type, resolving its constructor's parameters; the constructor
        /// with the most parameters is used.
        /// </summary>
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);

        /// <summary>
        /// The given instance is returned by every Resolve.
        /// </summary>
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;

        /// <summary>
        /// The factory runs on the first Resolve; its result is returned from then on.
        /// </summary>
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;

        /// <summary>
        /// TType is constructed on the first Resolve; that instance is returned from then on.
        /// </summary>
        void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface;

        /// <summary>
        /// Every Resolve constructs a new TTo.
        /// </summary>
        void RegisterType<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom;
    }
}
