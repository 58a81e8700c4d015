/*
 * On leaving its animator state, finds the pack-opening object by name and has its controller show
 * the closed pack.
 */
using UnityEngine;

public class OpenPackageAnimationSCtrl : StateMachineBehaviour {

	private GameObject StickerPackController;

	 override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		StickerPackController = GameObject.Find ("StickerPackageAperture");

		StickerPackController.GetComponent<OpenStickerPackController> ().ShowStickerPackClosed ();
	}
}
