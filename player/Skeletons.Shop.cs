// Skeletons of the shop in the buy bar (jobs 29-31).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The shop panels of the buy bar.</summary>
        static void Shop(SkeletonBuilder b, BuyBarController bar)
        {
        }
    }
}
