/*
 * Gives Fabric the kit list. Make always returns the Android version, which asks a Java class over
 * JNI.
 */
using UnityEngine;
using Fabric.Internal.Runtime;

namespace Fabric.Runtime.Internal {

  class Impl {
  protected const string Name = "Fabric";
    public static Impl Make () {
      return new AndroidImpl ();
    }

    public virtual string Initialize () {
      // Fallback that logs and returns an empty string, which Fabric treats as no kits.
      Utils.Log (Name, "Method Initialize () is unimplemented on this platform");
      return string.Empty;
    }
  }


  class AndroidImpl : Impl {

    static readonly AndroidJavaClass FabricInitializer = new AndroidJavaClass("io.fabric.unity.android.FabricInitializer");

    public override string Initialize () {
      return FabricInitializer.CallStatic<string>("JNI_InitializeFabric");
    }
  }


}
