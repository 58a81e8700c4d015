/*
 * Button handlers pass tutorial steps and resets to the TutorialManager found by name in Start,
 * and play a cash effect for new users in the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialInterfaceController : MonoBehaviour {
    
    TutorialManager tutorialManager;
    public GameObject cashPrefab;

	// Use this for initialization
	void Start () {
        tutorialManager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
    }

    public void TutorialControls(int direction)
    {
        tutorialManager.DoStep(direction);
    }

    public void TutorialResetDefoults()
    {
        tutorialManager.ResetTutorialSettings();
    }

    public void CashAnimation()
    {
        // An IsNewUser object must exist in the Menu scene for this check. The prefab copy is
        // centred under "Canvas" and destroyed after three seconds.
        if (SceneManager.GetActiveScene().name == "Menu" && FindObjectOfType<IsNewUser>().isNew)
        {
            GameObject go = Instantiate(cashPrefab);
            go.transform.parent = GameObject.Find("Canvas").transform;
            go.GetComponent<RectTransform>().localPosition = Vector3.zero;
            Destroy(go, 3f);
        }
    }

}
