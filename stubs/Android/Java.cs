// Stand-in for Android: the Java.Lang base types of the Xamarin.Android binding (Object, Integer,
// ICharSequence, Runnable), Java.IO's IOException and the Java.Security namespace the views import.
using System;

namespace Java.Lang
{
    /// <summary>Base of every Android object; may carry a value (an int, a string).</summary>
    public class Object : IDisposable
    {
        internal readonly object Value;

        public Object()
        {
        }

        internal Object(object value)
        {
            Value = value;
        }

        public static implicit operator Object(int value) => new Integer(value);

        public static explicit operator int(Object value) =>
            value?.Value is int i ? i : throw new InvalidCastException("Not a java.lang.Integer");

        public override string ToString() => Value?.ToString() ?? GetType().FullName;

        public void Dispose()
        {
        }
    }

    public interface ICharSequence
    {
    }

    public class Integer : Object
    {
        public Integer(int value) : base(value)
        {
        }
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _handler;

        public Runnable(Action handler)
        {
            _handler = handler;
        }

        public void Run() => _handler();
    }
}

namespace Java.Security
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
    }
}
