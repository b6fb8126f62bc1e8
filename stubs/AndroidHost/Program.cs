// Stands in for Android's part at launch: the launcher starts the MainLauncher activity
// (MainActivity: created, OnCreate, OnStart, OnResume) on the device's UI thread, whose loop then
// runs the app; each page shown is printed ("PAGE: LorsaLin.LoginPage"). Runs until stopped.
using System.Threading;
using Android.App;

HeadlessDevice.Launch<LorsaLin.Droid.MainActivity>();
Thread.Sleep(Timeout.Infinite);
