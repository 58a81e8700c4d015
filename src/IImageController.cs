/*
 * Contract for objects whose alpha and size are set from given values.
 */
using UnityEngine;

public interface IImageController
{
	void ChangeAlphaFromImage(float value);

	void ChangeSizeFromImage(float porcentage);
}
