// Stand-ins for the phone's devices that the game uses: the camera (WebCamTexture, WebCamDevice),
// audio (AudioSource, AudioListener: no sound is played), Android's Java bridge (AndroidJavaClass,
// AndroidJavaObject, AndroidJavaProxy, AndroidJavaRunnable) and the device dialogs. No Java runs:
// a call returns default(T) or a new AndroidJavaObject stand-in. A dialog or picker answers with
// DeviceDialog.NextAnswer, the answer that the player's user (or a test) chose.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The answer the next device dialog or picker gives, set by the player or a test:
    /// a file path, a list index, a date "yyyy-MM-dd"; null means the user cancels. A dialog takes
    /// it when it opens and answers on the next frame.</summary>
    public static class DeviceDialog
    {
        public static string NextAnswer;

        /// <summary>Opens a dialog: takes NextAnswer and hands it (null: cancelled) to onAnswer on
        /// the next frame, as a dialog answers after the user's tap.</summary>
        public static void Open(string dialog, Action<string> onAnswer)
        {
            string answer = NextAnswer;
            NextAnswer = null;
            Debug.Log("Device dialog: " + dialog + " -> " + (answer == null ? "cancelled" : "\"" + answer + "\""));
            GameObject go = new GameObject("DeviceDialog");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<Answerer>().StartCoroutine(AnswerNextFrame(go, answer, onAnswer));
        }

        static IEnumerator AnswerNextFrame(GameObject go, string answer, Action<string> onAnswer)
        {
            yield return null;
            Object.Destroy(go);
            onAnswer(answer);
        }

        class Answerer : MonoBehaviour
        {
        }
    }

    public struct WebCamDevice
    {
        readonly string deviceName;

        internal WebCamDevice(string name)
        {
            deviceName = name;
        }

        public string name { get { return deviceName; } }
    }

    /// <summary>The camera's feed: a blank, opaque black frame of the camera's size.</summary>
    public class WebCamTexture : Texture
    {
        const int CameraWidth = 640, CameraHeight = 480;

        static readonly WebCamDevice[] cameras = { new WebCamDevice("Back Camera"), new WebCamDevice("Front Camera") };

        /// <summary>The phone's two cameras: index 0 the back one, index 1 the front one.</summary>
        public static WebCamDevice[] devices
        {
            get { return (WebCamDevice[])cameras.Clone(); }
        }

        public WebCamTexture()
        {
            width = CameraWidth;
            height = CameraHeight;
            deviceName = cameras[0].name;
        }

        public string deviceName { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public Color[] GetPixels()
        {
            Color[] frame = new Color[width * height];
            for (int i = 0; i < frame.Length; i++)
                frame[i] = Color.black;
            return frame;
        }
    }

    /// <summary>Plays nothing: it holds the clip and volume the game sets.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
        }

        public void Play(ulong delay)
        {
        }

        public void Stop()
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>A Java object stand-in. "runOnUiThread" runs its runnable at once; a
    /// DatePickerDialog's "show" opens a device dialog whose answer goes to the listener proxy
    /// given at construction. Every other call does nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        readonly object[] constructorArgs;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            constructorArgs = args ?? new object[0];
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable)
                ((AndroidJavaRunnable)args[0])();
            else if (className == "android.app.DatePickerDialog" && methodName == "show")
                ShowDatePicker();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return NewOrDefault<T>(className + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            return NewOrDefault<T>(className + "." + fieldName);
        }

        static T NewOrDefault<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }

        // The dialog answers "yyyy-MM-dd"; the listener gets (view, year, month 0-11, day) as
        // Android's OnDateSetListener.onDateSet does.
        void ShowDatePicker()
        {
            AndroidJavaProxy listener = Array.Find(constructorArgs, a => a is AndroidJavaProxy) as AndroidJavaProxy;
            DeviceDialog.Open("date picker", answer =>
            {
                DateTime date;
                if (listener != null && answer != null &&
                    DateTime.TryParseExact(answer, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    listener.Invoke("onDateSet", new object[] { new AndroidJavaObject("android.widget.DatePicker"), date.Year, date.Month - 1, date.Day });
                }
            });
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>A C# object standing for a Java interface; the stand-in's Java side calls its
    /// methods by name, as Unity does.</summary>
    public class AndroidJavaProxy
    {
        readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        internal void Invoke(string methodName, object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                Debug.LogError("AndroidJavaProxy: no method " + methodName + " for " + javaInterface);
            else
                method.Invoke(this, args);
        }
    }
}
