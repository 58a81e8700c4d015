// The table of scene and prefab skeletons: for each scene the game loads, the named GameObjects
// (as the code finds them) with the project's components on them; for each prefab that
// Resources.Load hands out, its skeleton. None of the scenes' art is here: it is all blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Skeletons
    {
        static readonly Dictionary<string, Action<SkeletonBuilder>> scenes = new Dictionary<string, Action<SkeletonBuilder>>
        {
            { "Splash", Splash },
        };

        public static void Register()
        {
            SceneManager.scenesInBuild.Clear();
            SceneManager.scenesInBuild.AddRange(scenes.Keys);
            SceneManager.sceneBuilder = name =>
            {
                Action<SkeletonBuilder> build;
                if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' has no skeleton"); return; }
                var b = new SkeletonBuilder();
                build(b);
                b.Finish();
            };
        }

        static void Splash(SkeletonBuilder b)
        {
            var canvas = b.Root("Canvas", typeof(Canvas));
            var anim = b.Child(canvas, "Splash", typeof(Animator)).GetComponent<Animator>();
            anim.defaultState = "Splash";
            anim.AddStateBehaviour("Splash", ScriptableObject.CreateInstance<LoadLogIn>());
        }
    }
}
