using System;
using NotesApp.Views.Popup;
using Xamarin.Forms;

namespace NotesApp.Classes
{
    /// <summary>
    /// Values shared by the pages. The user and the PIN are kept in Application.Current.Properties,
    /// so they survive a restart and Logout's Properties.Clear() returns them to their defaults.
    /// </summary>
    public static class AppProperty
    {
        public static Color parent_color = Color.FromHex("0f6bb1");
        public static bool forceUpdateList;
        public static CustomLoader CustomLoader = new CustomLoader();

        // 6 means nobody is logged in.
        public static int user_id
        {
            get { return Get("user_id", 6); }
            set { Set("user_id", value); }
        }

        public static string user_name
        {
            get { return Get("user_name", ""); }
            set { Set("user_name", value); }
        }

        public static string password
        {
            get { return Get("password", ""); }
            set { Set("password", value); }
        }

        public static string userpin
        {
            get { return Get("userpin", ""); }
            set { Set("userpin", value); }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            if (Application.Current.Properties.TryGetValue(key, out value))
                return (T)Convert.ChangeType(value, typeof(T));
            return defaultValue;
        }

        static void Set(string key, object value)
        {
            Application.Current.Properties[key] = value;
            Application.Current.SavePropertiesAsync();
        }
    }
}
