/*
 * Supplies the iNetworkInfo check from Android's connectivity state, using the ConnectivityManager
 * that MainActivity holds statically.
 */
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pay4MePCL;

namespace Pay4Me
{
    public class MyNetworkInfo : iNetworkInfo
    {
        public MyNetworkInfo() : base()
        { }

        public bool IsNetworkAvailable()
        {
            NetworkInfo activeNetworkInfo = MainActivity.ConnectivityManager.ActiveNetworkInfo;

            // No active network yields false, and so does a network that exists but is not
            // connected.
            return (activeNetworkInfo != null && activeNetworkInfo.IsConnected);
        }
    }
}
