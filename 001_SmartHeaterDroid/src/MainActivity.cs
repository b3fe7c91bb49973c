/*
 * Hosts the shared Forms app on Android. At startup it records the device language, initializes
 * Forms and loads the app with a platform wrapper. It then asks for fine location permission on
 * Android 6 and later. The back button closes an open side menu; otherwise it is published as a
 * message for the current page.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.Design.Widget;
using FenlaRo.SDK.Droid;
using NControl.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SmartHeater.Services;

namespace SmartHeater.Droid
{
    /// <summary>
    /// Rotation and size changes are handled in place instead of recreating the activity, so the
    /// loaded app is kept.
    /// </summary>
    [Activity(Label = "SELSATRO Smartheater", Icon = "@drawable/icon", Theme = "@style/MyTheme", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            var configuration = this.Resources.Configuration;
            // This is set before the app loads, so GetLanguage returns this code during startup
            // instead of null.
            CultureInfoService.language = configuration.Locale.Language;

            base.OnCreate(savedInstanceState);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            var platform = new SmartHeaterDroidPlatform(this);

            LoadApplication(new SmartHeaterApp(platform));

            int MY_PERMISSIONS_REQUEST_LOCATION = 1;
            // Here, this is the current activity
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Runtime permission checks exist only from Android 6, because earlier versions
                // grant manifest permissions at install.
                if (this.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
                {
                    // The request does not block: OnCreate returns at once, and the answer arrives
                    // later in the permission result callback with request code 1.
                    RequestPermissions(new String[] { Android.Manifest.Permission.AccessFineLocation }, MY_PERMISSIONS_REQUEST_LOCATION);
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Sign-in flows started by the FenlaRo kit report back through this activity, so
            // results are forwarded to it.
            FenlaRoDroidPlatform.HandleOnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // This relies on the main page being a master-detail page whose detail is a navigation
            // page.
            var mainPage = MvvmApp.Current.MainPage as MasterDetailPage;
            var navigationPage = mainPage.Detail as NavigationPage;
            var currentPage = navigationPage.CurrentPage;

            if (mainPage.IsPresented)
            {
                mainPage.IsPresented = false;
            }
            else
            {
                // The base back handling is never called, so this method never closes the
                // activity; any navigation is left to the message's subscribers.
                MvvmApp.Current.MessageHub.Publish(new BackButtonInvokedMessage(currentPage));
            }
        }
    }
}
