/*
 * Ways a parallax element can be placed. It can wrap while anchored to a screen edge or keep its
 * original position. It can also be a single non-wrapping object that starts on or off screen.
 */
using UnityEngine;

public enum FreeParallaxPositionMode
{
    [Tooltip("Wrap and anchor to the top (or right for a vertical parallax) of the screen")]
    WrapAnchorTop = 0,

    [Tooltip("Wrap and anchor to the bottom (or left for a vertical parallax) of the screen")]
    WrapAnchorBottom = 1,

    [Tooltip("No wrap, this is an individual object that starts off screen")]
    IndividualStartOffScreen = 2,

    [Tooltip("No wrap, this is an individual object that starts on screen")]
    IndividualStartOnScreen = 3,

    [Tooltip("Wrap and maintain original position")]
    WrapAnchorNone = 4
}
