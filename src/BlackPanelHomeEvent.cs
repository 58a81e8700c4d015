/*
 * Unity component whose LayoutComplete method is empty and does nothing when called.
 */
using UnityEngine;

public class BlackPanelHomeEvent : MonoBehaviour {

	void LayoutComplete(){
	}
}
