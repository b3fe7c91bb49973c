// The start: the phone host's part and no more. It points the settings at loopback and the stand-ins, creates
// MainActivity through the Android host stand-in, runs its lifecycle and shows the app on the text screen until
// the input ends. Arguments (all optional): cloud=URL heater-port=PORT language=CODE files=FOLDER log=FILE.
using System;
using System.IO;
using System.Linq;
using FenlaRo.SDK.Clients;
using FenlaRo.SignIn;
using FenlaRo.SmartLinkUp;
using SmartHeater.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

var settings = args.Select(a => a.Split('=', 2)).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : "");
string Setting(string name, string fallback) => settings.TryGetValue(name, out var value) ? value : fallback;

var cloud = Setting("cloud", "http://127.0.0.1:5080/").TrimEnd('/') + "/";
Constants.ProdAPIUrl = cloud + "api/";
Constants.BaseProdServiceUrl = cloud;
SignInStandIn.CloudUrl = cloud;
SmartLinkUpParameters.TargetHostName = "127.0.0.1";
WrfHttpProvider.Port = int.Parse(Setting("heater-port", "8080"));
Android.HostSettings.Language = Setting("language", "en");
Android.HostSettings.FilesDir = Setting("files", Android.HostSettings.FilesDir);

// The screen gets standard output; what the app logs goes to the log file, as a phone's log goes to logcat.
Forms.Out = Console.Out;
Console.SetOut(new StreamWriter(Setting("log", Path.Combine(Path.GetTempPath(), "smartheater.log"))) { AutoFlush = true });

var activity = new MainActivity();
activity.PerformCreate(null);
activity.PerformResume();
new Screen(activity).Run(Console.In);
activity.PerformPause();
