// Stand-in for Android's launcher, the host's part of the start (see README): what Android does when the
// app's icon is tapped on a phone set to the language BALANCER_CULTURE names (English (US) unless set). It starts the MainLauncher activity of
// TheBalancer.Droid on the device's UI thread and runs the device's screen on standard input and output
// until quit or the end of input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using AndroidDevice;

// The app's personal folder (System.Environment.SpecialFolder.Personal, which .NET takes from the XDG
// documents folder) is the device's.
Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Host.PersonalFolder);
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(Environment.GetEnvironmentVariable("BALANCER_CULTURE") ?? "en-US");

var launcher = Assembly.Load("TheBalancer.Droid").GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Screen.Run(() => Activities.Launch(launcher));
