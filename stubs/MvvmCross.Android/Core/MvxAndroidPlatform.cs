// Stands in for MvvmCross 7.1's Android platform: the current top activity and the main-thread
// dispatcher on the Android stand-in's Looper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using MvvmCross.Base;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        /// <summary>
        /// The last resumed Mvx activity still alive; null before the first one.
        /// </summary>
        Activity Activity { get; }
    }

    /// <summary>
    /// Kept up to date by the Mvx activities (and the splash screen) from their lifecycle.
    /// </summary>
    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        private static readonly List<Activity> Live = new List<Activity>();

        public Activity Activity
        {
            get
            {
                lock (Live)
                {
                    return Live.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// The live Mvx activities, the top one last.
        /// </summary>
        internal static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (Live)
                {
                    return Live.ToList();
                }
            }
        }

        internal static void OnCreated(Activity activity) => OnResumed(activity);

        internal static void OnResumed(Activity activity)
        {
            lock (Live)
            {
                Live.Remove(activity);
                Live.Add(activity);
            }
        }

        internal static void OnDestroyed(Activity activity)
        {
            lock (Live)
            {
                Live.Remove(activity);
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Posts to the main Looper. The main thread is the one whose synchronization context was
    /// current when the dispatcher was made (setup runs on it).
    /// </summary>
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadAsyncDispatcher
    {
        private readonly Handler _handler = new Handler(Looper.MainLooper);
        private readonly SynchronizationContext _mainContext = SynchronizationContext.Current;

        public override bool IsOnMainThread => _mainContext == null || SynchronizationContext.Current == _mainContext;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            return _handler.Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e) when (maskExceptions)
                {
                    Console.Error.WriteLine($"MvxAndroidMainThreadDispatcher: exception masked: {e}");
                }
            });
        }
    }
}
