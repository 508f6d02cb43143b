/*
 * Stand-in for the part of Android's API that the app calls. Nothing runs Android here: what
 * Android would do (start an activity, show a dialog, move the task back) is printed as one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Views
{
    public class View
    {
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _address;

        private Uri(string address)
        {
            _address = address;
        }

        public static Uri Parse(string address)
        {
            return new Uri(address);
        }

        public override string ToString()
        {
            return _address;
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    public enum ScreenOrientation
    {
        Unspecified,
        Landscape,
        Portrait,
        SensorLandscape
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// Android would start the activity that the intent names.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine("Android would start an activity for " + intent);
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();
        private string _type;

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        /// <summary>
        /// The array is joined with commas into one string extra, where Android keeps it as a
        /// string array extra.
        /// </summary>
        public Intent PutExtra(string name, string[] value)
        {
            return PutExtra(name, string.Join(",", value));
        }

        /// <summary>
        /// The type is only stored and Data stays, where Android's SetType also clears any data set
        /// before.
        /// </summary>
        public Intent SetType(string type)
        {
            _type = type;
            return this;
        }

        public override string ToString()
        {
            var parts = new List<string> { Action };
            if (Data != null) parts.Add(Data.ToString());
            if (_type != null) parts.Add("type " + _type);
            parts.AddRange(_extras.Select(e => e.Key + "=" + e.Value));
            return string.Join(" ", parts);
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        /// <summary>
        /// What Android does when it starts the activity.
        /// </summary>
        public void Create(Bundle bundle)
        {
            OnCreate(bundle);
        }

        /// <summary>
        /// What Android does when the activity ends.
        /// </summary>
        public void Destroy()
        {
            OnDestroy();
        }

        protected virtual void OnCreate(Bundle bundle)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Empty here, so no view becomes the content, where Android makes the view the activity's
        /// content.
        /// </summary>
        public virtual void SetContentView(View view)
        {
        }

        /// <summary>
        /// Ignores nonRoot and always returns true, where Android returns whether the task was
        /// actually moved.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            Console.WriteLine("Android would move the app's task to the background");
            return true;
        }
    }

    public class AlertDialog
    {
        public class Builder
        {
            private string _message;
            private string _title;

            public Builder(Context context)
            {
            }

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public void Show()
            {
                Console.WriteLine("Android would show a dialog: " + _title + ": " + _message);
            }
        }
    }
}
