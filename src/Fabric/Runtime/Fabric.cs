/*
 * Starts kits by reflection. The platform implementation, built once in the static constructor,
 * returns a comma-separated list of "Type.Method" names. For each name, Initialize finds the type
 * and a static method of that name, creates an instance and invokes the method with no arguments.
 * ScriptableObject types are created through ScriptableObject.CreateInstance, and other types
 * through Activator. A null or empty list does nothing.
 */
using System;
using System.Reflection;
using Fabric.Runtime.Internal;
using UnityEngine;

namespace Fabric.Runtime {
  public class Fabric {
    static readonly Impl impl;

    static Fabric () {
      Fabric.impl = Impl.Make ();
    }

    public static void Initialize () {
      string kitNames = Fabric.impl.Initialize ();

      if (string.IsNullOrEmpty (kitNames)) {
        return;
      }

      foreach (string s in kitNames.Split(','))
      {
        Fabric.Initialize(s);
      }

    }

    internal static void Initialize (string kitMethod) {
      // The part after the last dot is the method name, so "A.B.Init" gives the type "A.B" and the
      // method "Init".
      int split = kitMethod.LastIndexOf ('.');
      string kitType = kitMethod.Substring (0, split);
      string kitMethodName = kitMethod.Substring (split + 1);
      Type type = Type.GetType ( kitType );

      if (type == null)
      {
        return;
      }

      // Only static methods are matched, so the created instance serves as the invoke target but
      // is not needed by the method.
      MethodInfo method = type.GetMethod (kitMethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

      if (method == null)
      {
        return;
      }

      object instance = typeof (ScriptableObject).IsAssignableFrom (type) ?
        ScriptableObject.CreateInstance (type) :
        Activator.CreateInstance (type);

      if (instance == null)
      {
        return;
      }

      method.Invoke ( instance, new object[ 0 ] );
    }

  }

}
