// Stand-in for the Free Parallax plugin's FreeParallax component and FreeParallaxElement: the game
// only names the two types (in FreeParallaxElementRepositionLogicFunction), so they have no members.
using UnityEngine;

public class FreeParallax : MonoBehaviour
{
}

public class FreeParallaxElement
{
}
