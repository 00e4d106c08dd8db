/*
 * Sets up the process-wide Android application. On creation it starts App Center analytics and
 * crash reporting, loads five fonts from the app assets into a name-keyed cache, and asks Firebase
 * Messaging for the device token. The token arrives later on TokenSuccessListener, which writes it
 * into the Xamarin.Auth account store under the DeviceUuid key. GetTypeface and AllFonts read the
 * cache that OnCreate fills, so they need OnCreate to have run first.
 */
using System;
using Android.App;
using Android.Gms.Tasks;
using Android.Graphics;
using System.Collections.Generic;
using Java.Lang;
using Xamarin.Auth;
using System.Linq;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Firebase.Messaging;

namespace NorviZo.Android.Application
{
    [Application]
    public class FieldAndroidApplication : global::Android.App.Application
    {
        /// <summary>
        /// Maps font names to typefaces and stays null until LoadFonts runs in OnCreate.
        /// </summary>
        Dictionary<string, Typeface> _fonts;

        public FieldAndroidApplication(IntPtr handle, global::Android.Runtime.JniHandleOwnership transer) : base(handle, transer)
        { }

        public override void OnCreate()
        {
            base.OnCreate();
            AppCenterInit();

            LoadFonts();
            // The token is delivered asynchronously to TokenSuccessListener.OnSuccess, and no
            // failure listener is attached.
            FirebaseMessaging.Instance.GetToken().AddOnSuccessListener(new TokenSuccessListener());
        }

        private void AppCenterInit()
        {

            // The empty catch swallows failures in App Center startup or in enabling analytics, so
            // OnCreate still goes on to load fonts and request the token.
            try
            {
                AppCenter.Start("<APP_CENTER_SECRET>",
                typeof(Analytics), typeof(Crashes));

                Analytics.SetEnabledAsync(true).GetAwaiter().GetResult();
            }
            catch { }
        }

        private void LoadFonts()
        {
            _fonts = new Dictionary<string, Typeface>();
            _fonts.Add("DaxRegular", Typeface.CreateFromAsset(this.Assets, "DaxRegular.ttf"));
            _fonts.Add("SFProTextBold", Typeface.CreateFromAsset(this.Assets, "SFProTextBold.otf"));
            _fonts.Add("SFProTextMedium", Typeface.CreateFromAsset(this.Assets, "SFProTextMedium.otf"));
            _fonts.Add("SFProTextRegular", Typeface.CreateFromAsset(this.Assets, "SFProTextRegular.otf"));
            _fonts.Add("SFProTextSemibold", Typeface.CreateFromAsset(this.Assets, "SFProTextSemibold.otf"));
        }

        public Typeface GetTypeface(string fontName)
        {
            // An unknown font name returns null rather than throwing.
            if (_fonts.ContainsKey(fontName))
            {
                return _fonts[fontName];
            }

            return null;
        }

        public Dictionary<string, Typeface> AllFonts => _fonts;

        internal class TokenSuccessListener : Java.Lang.Object, IOnSuccessListener
        {
            public void OnSuccess(Java.Lang.Object result)
            {
                if (result == null || string.IsNullOrEmpty(result.ToString()))
                {
                    return;
                }

                string token = result.ToString();
                const string uuidKey = "DeviceUuid";

                AccountStore store = AccountStore.Create();
                Account account = new Account();
                // On a dictionary, FirstOrDefault returns a default pair with a null Value when
                // the key is absent, and the check below treats that as empty.
                var property = account.Properties.FirstOrDefault(x => x.Key == uuidKey);
                if (string.IsNullOrWhiteSpace(property.Value))
                {
                    account.Properties.Add(uuidKey, token);
                    
                }
                else if (string.CompareOrdinal(property.Value, token) != 0)
                {
                    //Remove old and add the new.
                    account.Properties.Remove(uuidKey);
                    account.Properties.Add(uuidKey, token);
                }
                // Saves the account under the service id DeviceUuid, the same string as the
                // property key.
                store.Save(account, uuidKey);


            }

        }

    }


}
