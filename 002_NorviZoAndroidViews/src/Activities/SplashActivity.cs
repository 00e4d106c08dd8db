using Android.App;
using MvvmCross.Platforms.Android.Views;
using NorviZo.BusinessLogicLayer;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// The launcher: runs Setup once, then the app start opens the first screen.
    /// </summary>
    [Activity(Label = "NorviZo", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : MvxSplashScreenActivity<Setup, NorviZoApp>
    {
    }
}
