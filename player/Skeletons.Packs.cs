// Skeletons of the packs, credits exchange and progress pieces (jobs 15-17).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The Menu's pack opening, packs menu and level progress.</summary>
        static void MenuPacks(SkeletonBuilder b, GameObject canvas, BuyBarController bar)
        {
        }
    }
}
