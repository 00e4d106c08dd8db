/*
 * Stores string values in the private shared preferences file DefaultStorage through a lazily
 * created singleton.
 */
using System;
using Android.Content;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace NorviZo.Android.ApplicationServices.Shared.Helpers
{
    public class PreferenceStorage
    {
        public const string DefaultStorage = "DefaultStorage";

        private static Lazy<PreferenceStorage> _lazyInstance = new Lazy<PreferenceStorage>(() => { return new PreferenceStorage(); });

        private Context _context;


        private PreferenceStorage()
        {
            // The context is captured once, from whichever activity is on top when Instance is
            // first read, and reused for every later call.
            _context = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
        }

        public static PreferenceStorage Instance => _lazyInstance.Value;


        public void SetValue(string key, string value)
        {
            var editor = _context.GetSharedPreferences(DefaultStorage, FileCreationMode.Private).Edit();
            // Passing null removes the key instead of storing it, and Commit writes synchronously.
            if (value == null)
            {
                editor.Remove(key);
            }
            else
            {
                editor.PutString(key, value);
            }
            editor.Commit();
        }

        public string GetValue(string key)
        {
            var preferences = _context.GetSharedPreferences(DefaultStorage, FileCreationMode.Private);
            // A missing key returns null, so callers can tell an absent value from a stored one.
            if (preferences.Contains(key))
            {
                return preferences.GetString(key, string.Empty);
            }

            return null;
        }
    }
}
