/*
 * At startup, a toggle that is already on gets white label text and can no longer be changed.
 * Otherwise the label keeps its original color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemTextChange : MonoBehaviour
{
  Color myColor;

  void Start ()
  {
    myColor = GetComponentInChildren<Text> ().color;
    if (GetComponent<Toggle> ().isOn) {
      GetComponentInChildren<Text> ().color = Color.white;
      GetComponent<Toggle> ().interactable = false;
    } else {
      GetComponentInChildren<Text> ().color = myColor;
    }
  }

  void Update ()
  {

  }
}
