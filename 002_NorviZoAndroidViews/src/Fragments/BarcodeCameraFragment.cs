/*
 * Abstract fragment that scans Code 128 and Code 39 barcodes with the rear camera and hands each
 * accepted raw value to the subclass's ProcessBarcode. OnViewCreated builds the detector and
 * camera source, then registers the fragment as both the surface callback and the detector's
 * processor. The camera starts only once the surface exists, either straight away or after an
 * asynchronous permission request. Detections are throttled to one per kDelayInSeconds. OnDestroy
 * stops the camera, detaches the callback and releases the detector.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Graphics;
using Android.Gms.Common;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace NorviZo.Android.Views.Fragments
{
	public abstract partial class BarcodeCameraFragment
		: Fragment
		, ISurfaceHolderCallback
		, Detector.IProcessor
	{
		//
		// Public Variables
		//
		private static readonly string TAG = "BarcodeCameraFragment";
		/// <summary>
		/// The minimum gap in seconds between two barcodes passed to ProcessBarcode.
		/// </summary>
		private static readonly int kDelayInSeconds = 5;

		public abstract void ProcessBarcode(string barcode);

		//
		// Private Variables
		//

		private AlertDialog errorDialog;
		private SurfaceView surfaceView;
		private BarcodeDetector barcodeDetector;
		private CameraSource cameraSource;
		/// <summary>
		/// Null until the first barcode is accepted.
		/// </summary>
		private DateTime? _lastCaptureDate;

		//
		// Events
		//


		//
		// Constructors
		//

		//
		// Public Methods
		//
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		//
		// Overrides
		//

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// Without Play Services the method returns before anything is created. The fields stay
			// null and no surface callback is registered, which is why OnDestroy checks each field
			// for null.
			var availability = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Activity.ApplicationContext);
			if (availability != ConnectionResult.Success)
			{
				ShowErrorMessage("Google Play Services needs to be installed or updated to scan barcodes.");
				return;
			}

			Point size = new Point();
			// The requested preview size is the display size in pixels.
			Activity.WindowManager.DefaultDisplay.GetSize(size);

			surfaceView = view.FindViewById<SurfaceView>(Resource.Id.surfaceView);

			barcodeDetector = new BarcodeDetector.Builder(Context).SetBarcodeFormats(BarcodeFormat.Code128 | BarcodeFormat.Code39).Build();
			cameraSource = new CameraSource.Builder(Context, barcodeDetector).SetFacing(CameraFacing.Back).SetAutoFocusEnabled(true).SetRequestedPreviewSize(size.X, size.Y).Build();

			// Registering the callback is what later triggers SurfaceCreated, and that starts the
			// camera.
			surfaceView.Holder.AddCallback(this);
			barcodeDetector.SetProcessor(this);
		}

		public override void OnDestroy()
		{
			if (cameraSource != null)
			{
				cameraSource.Stop();
			}

			if (surfaceView != null)
			{
				surfaceView.Holder.RemoveCallback(this);
			}

			if (barcodeDetector != null)
			{
				barcodeDetector.Release();
			}

			base.OnDestroy();
		}

		//
		// Private Methods
		//
		private async Task RequestCameraPermission()
		{
			// Permission has not been granted and must be requested.
			var permission = Permission.Camera;
			var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
			if(PermissionStatus.Granted != status)
			{
				// This result is never read.
				var ignoreShowRequest = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission);

				var requestResults = await CrossPermissions.Current.RequestPermissionsAsync(permission);

				// Handle data
				if(requestResults.ContainsKey(permission))
				{
					// If the permission is missing from the results, status keeps its earlier
					// non-granted value and the error branch runs.
					status = requestResults[permission];
				}
			}

			if(PermissionStatus.Granted != status)
			{
				Log.Debug(TAG, "Camera permission not granted: " + status.ToString());
				ShowErrorMessage("Camera permission needs to be granted in order to scan barcodes.");
			}
			else
			{
				// Start the camera!
				OpenDeviceCamera();

			}
		}

		private void OpenDeviceCamera()
		{
			// Camera permissions have already been granted
			if (!barcodeDetector.IsOperational)
			{
				ShowErrorMessage("Barcode detection is not available at this time.");
			}

			try
			{
				// Start needs the surface holder to be ready. It is reached only from
				// SurfaceCreated, either directly or after the permission request.
				cameraSource.Start(surfaceView.Holder);
			}
			catch (InvalidOperationException ex)
			{
				Log.Debug(TAG, "Failed to start camera: " + ex);
				ShowErrorMessage("The camera could not be started.");
			}
			catch (global::Java.IO.IOException ex)
			{
				Log.Debug(TAG, "Failed to start camera: " + ex);
				ShowErrorMessage("The camera could not be started.");
			}
		}

		private void HandleErrorDialogOkClicked(object sender, EventArgs e)
		{
			// Close the error dialog
			errorDialog.FindViewById<Button>(Resource.Id.errorPopupButton).Click -= HandleErrorDialogOkClicked;
			errorDialog.Dismiss();
			errorDialog = null;
		}

		//
		// Interface Methods
		//

		#region ISurfaceHolderCallback interface implementation

		public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
		{
		}

		public void SurfaceCreated(ISurfaceHolder holder)
		{
			// check camera permission setup
			if(ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.Camera) != global::Android.Content.PM.Permission.Granted)
			{
				//Asynchronously ask for permission
				Task.Run(async () => await RequestCameraPermission());
				return;
			}

			// Camera permissions have already been granted
			OpenDeviceCamera();
		}

		public void SurfaceDestroyed(ISurfaceHolder holder)
		{
			// Stops the camera when the surface goes away. SurfaceCreated starts it again when the
			// surface returns.
			cameraSource.Stop();
		}

		#endregion

		#region IProcessor interface implementation

		public void ReceiveDetections(Detector.Detections detections)
		{
			var detectedItems = detections.DetectedItems;
			// Empty detection batches return early and leave the throttle timer untouched.
			if(detectedItems.Size() <= 0)
			{
				return;
			}

			// A detection is handled only if more than kDelayInSeconds have passed since the last
			// accepted one. For example, with a capture at t=0, a detection at 3 s is ignored and
			// one at 5.5 s is accepted.
			if(!_lastCaptureDate.HasValue || (DateTime.Now.Subtract(_lastCaptureDate.Value).TotalSeconds > kDelayInSeconds))
			{
				_lastCaptureDate = DateTime.Now;

				// NOTE: only using the first detected item
				var barcode = (Barcode)detectedItems.ValueAt(0);

				Log.Debug("Barcode Camera", "Barcode detected: " + barcode.DisplayValue + ", RAW: " + barcode.RawValue);
				
				// Only RawValue is passed on; DisplayValue appears only in the log.
				ProcessBarcode(barcode.RawValue);
			}
		}

		public void Release()
		{
			// Release is called when the current detectors have been stopped via a camera surface change.
		}

		#endregion
	}
}
