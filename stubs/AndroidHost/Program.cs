// Stands in for Android's part at launch: the launcher starts the MainLauncher activity
// (MainActivity: created, OnCreate, OnStart, OnResume) on the device's UI thread, whose loop then
// runs the app; each page shown is printed ("PAGE: LorsaLin.LoginPage"). Each line typed is read
// by the device's scanner (its trigger, by maker). Runs until stopped.
using System;
using System.Threading;
using Android.App;
using LorsaLin;

HeadlessDevice.Launch<LorsaLin.Droid.MainActivity>();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (App.MANUFACTORER == EN_MANUFACTORER.HONEYWELL)
        Honeywell.AIDC.CrossPlatform.Device.Scan(line);
    else if (App.MANUFACTORER == EN_MANUFACTORER.OPTICON)
        Com.Extbcr.Scannersdk.ScannerDevice.Scan(line, Com.Extbcr.Scannersdk.CodeID.CODE128);
    else
        HeadlessDevice.ScanDataWedge(line);
}
Thread.Sleep(Timeout.Infinite);
