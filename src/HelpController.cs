using UnityEngine;
using UnityEngine.UI;

public class HelpController : MonoBehaviour
{  
    public const string HelpScreenName = "Ayuda";

    public static string DefaultSection;

    private void Start ()
    {
        OpenDefautSection();
    }

    /// <summary>
    /// Se pulsa la seccion correspondiente
    /// </summary>
    private void OpenDefautSection()
    {
        // The section is the name of a GameObject in the help scene with a Button; opening it runs
        // that button's click listeners.
        if (string.IsNullOrEmpty(DefaultSection))
        {
            return;
        }
        //Se obtiene el gameObject
        var gameObject = GameObject.Find(DefaultSection);
        // Cleared before the lookup so a later visit to the help screen without a section opens
        // nothing.
        DefaultSection = string.Empty;

        if (gameObject == null)
        {
            return;
        }
        //El boton al cual se le asignara el seteo de la seccion por defecto
        var button = gameObject.GetComponent<Button>();

        if (button == null)
        {
            return;
        }

        button.onClick.Invoke();
    }
}
