// Stand-in for Android: Android.Runtime, Android.OS and Android.Util as the views call them.
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>Names the app's generated Resource class; the inflater finds the ids through it.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;

        public void PutString(string key, string value) => _values[key] = value;

        public bool GetBoolean(string key) => _values.TryGetValue(key, out var v) && v is bool b && b;

        public void PutBoolean(string key, bool value) => _values[key] = value;
    }

    public enum BuildVersionCodes
    {
        M = 23,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in behaves as Android 11 (API 30).</summary>
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)30;
        }
    }

    public interface IBinder
    {
    }

    /// <summary>The main thread's loop: the stand-in's queue, pumped by the device.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            MainLoop.Post(action);
            return true;
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Dip = 1,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 2.625 here, where Android reports the device's own density.
        /// </summary>
        public float Density { get; internal set; } = 2.625f;
    }

    public class TypedValue : Java.Lang.Object
    {
        /// <summary>
        /// Only Dip is converted; Android also converts px, sp, pt, in and mm.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : value;
    }

    /// <summary>The XML attributes of an inflated element.</summary>
    public interface IAttributeSet
    {
    }

    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + msg);
            return 0;
        }
    }

    public class SparseArray : Java.Lang.Object
    {
        internal readonly List<Java.Lang.Object> Items = new List<Java.Lang.Object>();

        public int Size() => Items.Count;

        public Java.Lang.Object ValueAt(int index) => Items[index];
    }
}
