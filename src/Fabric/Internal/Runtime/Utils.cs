/*
 * Writes a tagged message to the Android system log at debug level through a JNI call to
 * android.util.Log.d.
 */
using UnityEngine;

namespace Fabric.Internal.Runtime
{
  public static class Utils
  {
    public static void Log (string kit, string message)
    {
      AndroidJavaClass log = new AndroidJavaClass ("android.util.Log");
      log.CallStatic<int> ("d", new object[] {kit, message});
    }
  }

}
