/*
 * Makes the attached Button store its section name for the help screen and then load that screen
 * through InterfaceActions.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpButton : MonoBehaviour
{
    [SerializeField]
    private string section;
    [SerializeField]
    private InterfaceActions actions;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        //Es para pasar el parametro a ayuda
        HelpController.DefaultSection = section;
        actions.ClosePanelAndLoadScene(HelpController.HelpScreenName);
    }
}
