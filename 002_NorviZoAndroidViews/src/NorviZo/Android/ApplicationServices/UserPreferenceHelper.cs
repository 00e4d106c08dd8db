/*
 * Reads and writes string, int and bool settings in the private shared preferences file
 * PreferencesFile, which is separate from the DefaultStorage file used by PreferenceStorage. Each
 * call resolves the current top activity afresh and opens the file through it. Getters fall back
 * to null, -1 or false when the key is missing. Every getter and setter catches exceptions and
 * logs them to the console; a getter then returns its fallback and a setter does nothing.
 */
using System;
using NorviZo.Interfaces;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Android.App;
using Android.Content;

namespace NorviZo.Android.ApplicationServices
{
    public class UserPreferenceHelper : IUserPreferenceHelper
    {

        #region Constants

        public const string DefaultStorage = "PreferencesFile";

        #endregion


        /// <summary>
        /// The activity is resolved per call, not cached, so it follows whichever activity is on
        /// top.
        /// </summary>
        ISharedPreferences GetPreferences()
        {
            var activity = (Activity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            return activity.GetSharedPreferences(DefaultStorage, FileCreationMode.Private);
        }

        ISharedPreferencesEditor GetEditor()
        {
            ISharedPreferences preferences = GetPreferences();
            return preferences.Edit();
        }

        public string GetStringValueFor(string key)
        {
            try
            {
                var preferences = GetPreferences();
                // If the key holds a non-string value, GetString throws ClassCastException, and
                // the catch turns that into a null result.
                if (preferences.Contains(key)) return preferences.GetString(key, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Crash in preferences:" + ex);
            }

            return null;
        }

        public void SetStringValueFor(string key, string value)
        {
            try
            {
                var editor = GetEditor();
                editor.PutString(key, value);
                // Unlike PreferenceStorage.SetValue, there is no null branch here; the value goes
                // to PutString as it is.
                editor.Commit();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Crash in preferences:" + ex);
            }
        }

        public int GetIntValueFor(string key)
        {

            try
            {
                var preferences = GetPreferences();
                // -1 is returned both for a missing key and for a stored -1, so the two cannot be
                // told apart.
                if (preferences.Contains(key)) return preferences.GetInt(key, -1);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Crash in preferences:" + ex);
            }

            return -1;
        }

        public void SetIntValueFor(string key, int value)
        {
            try
            {
                ISharedPreferencesEditor editor = GetEditor();
                editor.PutInt(key, value);
                editor.Commit();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Crash in preferences:" + ex);
            }

        }

        public bool GetBoolValueFor(string key)
        {
            try
            {
                var preferences = GetPreferences();
                // In the same way, false means either a missing key or a stored false.
                if (preferences.Contains(key)) return preferences.GetBoolean(key, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Crash in preferences:" + ex);
            }
            return false;
        }

        public void SetBoolValueFor(string key, bool value)
        {
            try
            {
                var editor = GetEditor();
                editor.PutBoolean(key, value);
                editor.Commit();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Crash in preferences:" + ex);
            }
        }






    }
}
