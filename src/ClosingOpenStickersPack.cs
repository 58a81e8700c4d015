/*
 * On leaving its animator state, finds the pack-opening object by name and deactivates it, hiding
 * the whole panel.
 */
using UnityEngine;

public class ClosingOpenStickersPack : StateMachineBehaviour {

	private GameObject StickerPackController;

	 override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		StickerPackController = GameObject.Find ("StickerPackageAperture");
		StickerPackController.SetActive (false);
	}
}
