/*
 * Holds one flag that the device back handler checks and resets in the Album scene.
 */
using UnityEngine;

public class BackBtnFixAlbum : MonoBehaviour {

    public bool specificAlbumSelected;
}
