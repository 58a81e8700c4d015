// Skeletons of the notifications pieces (jobs 32-33).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The Menu's notifications badge.</summary>
        static void MenuNotifications(SkeletonBuilder b, GameObject canvas)
        {
        }
    }
}
