// Skeletons of tutorials, help, language, back key and the scene helpers (jobs 34-38).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The Menu's help button, back key and helpers.</summary>
        static void MenuHelp(SkeletonBuilder b, GameObject canvas)
        {
        }
    }
}
