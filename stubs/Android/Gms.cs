// Stand-in for Android: Google Play Services (Android.Gms.Common, .Vision, .Vision.Barcodes,
// .Tasks) and Firebase.Messaging. The device feeds them: a scanned code (Host.Scan) and the push
// token (Host.FeedToken).
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Tasks;
using Android.Gms.Vision.Barcodes;
using Android.StandIn;
using Android.Util;
using Android.Views;

namespace Android.Gms.Common
{
    /// <summary>
    /// Imitates the Play Services and Firebase classes the app uses: Host.Scan passes a code
    /// through the started CameraSource to its detector's processor, and Host.FeedToken completes
    /// the task that GetToken returns.
    /// </summary>
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// This stub always reports success, unlike Play Services, which returns the device's
        /// actual status.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;
    }
}

namespace Android.Gms.Vision
{
    public enum CameraFacing
    {
        Back = 0,
    }

    public abstract class Detector : Java.Lang.Object
    {
        private IProcessor _processor;

        /// <summary>
        /// This stub always gives true, unlike the Vision detector, which can give false until its
        /// dependencies are ready on the device.
        /// </summary>
        public bool IsOperational => true;

        public void SetProcessor(IProcessor processor) => _processor = processor;

        public void Release()
        {
            _processor?.Release();
            _processor = null;
        }

        internal void Detect(Barcode barcode)
        {
            var items = new SparseArray();
            items.Items.Add(barcode);
            _processor?.ReceiveDetections(new Detections(items));
        }

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);

            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            internal Detections(SparseArray items)
            {
                DetectedItems = items;
            }

            public SparseArray DetectedItems { get; }
        }
    }

    /// <summary>While started, it is the camera Host.Scan feeds.</summary>
    public class CameraSource : Java.Lang.Object
    {
        private readonly Detector _detector;

        private CameraSource(Detector detector)
        {
            _detector = detector;
        }

        public CameraSource Start(ISurfaceHolder surfaceHolder)
        {
            Host.RunningCamera = this;
            return this;
        }

        public void Stop()
        {
            if (Host.RunningCamera == this)
            {
                Host.RunningCamera = null;
            }
        }

        internal void Deliver(string code) => _detector.Detect(new Barcode { DisplayValue = code, RawValue = code });

        public class Builder : Java.Lang.Object
        {
            private readonly Detector _detector;

            public Builder(Context context, Detector detector)
            {
                _detector = detector;
            }

            public Builder SetFacing(CameraFacing facing) => this;

            public Builder SetAutoFocusEnabled(bool autoFocusEnabled) => this;

            public Builder SetRequestedPreviewSize(int width, int height) => this;

            public CameraSource Build() => new CameraSource(_detector);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [System.Flags]
    public enum BarcodeFormat
    {
        Code128 = 1,
        Code39 = 2,
    }

    public class Barcode : Java.Lang.Object
    {
        public string DisplayValue { get; set; }

        public string RawValue { get; set; }
    }

    public class BarcodeDetector : Detector
    {
        private BarcodeDetector()
        {
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            /// <summary>
            /// This stub ignores the formats, so every scanned code reaches the processor, unlike
            /// the real detector, which decodes only the formats it was asked for.
            /// </summary>
            public Builder SetBarcodeFormats(BarcodeFormat format) => this;

            public BarcodeDetector Build() => new BarcodeDetector();
        }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    /// <summary>Calls its success listeners on the main loop once its result is set.</summary>
    public abstract class Task : Java.Lang.Object
    {
        private readonly List<IOnSuccessListener> _listeners = new List<IOnSuccessListener>();
        private Java.Lang.Object _result;

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            _listeners.Add(listener);
            if (_result != null)
            {
                MainLoop.Post(() => listener.OnSuccess(_result));
            }

            return this;
        }

        internal void SetResult(Java.Lang.Object result)
        {
            _result = result;
            foreach (var listener in _listeners)
            {
                MainLoop.Post(() => listener.OnSuccess(result));
            }
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        private readonly TokenTask _token = new TokenTask();

        public static FirebaseMessaging Instance { get; private set; } = new FirebaseMessaging();

        internal static void Reset() => Instance = new FirebaseMessaging();

        public Task GetToken() => _token;

        internal void SetToken(string token) => _token.SetResult(new Java.Lang.Object(token));

        private sealed class TokenTask : Task
        {
        }
    }
}
