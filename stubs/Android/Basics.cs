// Stand-in for the small Android and Java types the app names (Java.Lang, Android.Runtime,
// Android.OS, Android.Graphics, Android.Net, Android.Util, Android.Telephony, Android.Manifest,
// Android.Resource). Not Android: just enough for the app's own code to run on .NET.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    /// <summary>
    /// Minimal types for the Android and Java names the app uses, most of them holding no state.
    /// </summary>
    public class Object { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void PutInt(string key, int value) { values[key] = value; }
        public int GetInt(string key) { return values.TryGetValue(key, out var v) ? (int)v : 0; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) { }
        /// <summary>
        /// Gives a default color whatever the string, where Android's ParseColor throws on text it
        /// cannot read.
        /// </summary>
        public static Color ParseColor(string colorString) { return new Color(); }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) { return new Uri(baseUri.text.TrimEnd('/') + "/" + pathSegment); }
        public string Scheme { get { int i = text.IndexOf(':'); return i < 0 ? null : text.Substring(0, i); } }
        public override string ToString() { return text; }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo
        {
            // Follows StandIn.Device.NetworkOn rather than any real network, giving null when it
            // is off.
            get { return StandIn.Device.NetworkOn ? new NetworkInfo { IsConnected = true } : null; }
        }
    }
}

// The app names these namespaces in using directives but calls nothing in them; one empty type
// each makes the namespace exist.
namespace Android.Net.Wifi { public class WifiManager : Java.Lang.Object { } }
namespace Android.Media { public class AudioManager : Java.Lang.Object { } }
namespace Android.Text { public class InputFilter : Java.Lang.Object { } }
namespace Android.Content.Res { public class Resources : Java.Lang.Object { } }

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes nothing and returns 0, where Android logs the message and returns the bytes
        /// written.
        /// </summary>
        public static int Info(string tag, string msg) { return 0; }
        public static int Debug(string tag, string msg) { return 0; }
    }
}

namespace Android.Telephony
{
    public enum PhoneType { None = 0, Gsm = 1 }

    public class TelephonyManager : Java.Lang.Object
    {
        public PhoneType PhoneType { get { return PhoneType.Gsm; } }
        public static TelephonyManager FromContext(Android.Content.Context context) { return new TelephonyManager(); }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}
