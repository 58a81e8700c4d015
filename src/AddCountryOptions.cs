/*
 * Each time it is enabled, fills this object's dropdown with the country names held by
 * CheckForCountry on the Managger object, then redraws it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddCountryOptions : MonoBehaviour {
    private CheckForCountry cFC;
    private Dropdown dp;

    void OnEnable()
    {

        dp = gameObject.GetComponent<Dropdown>();

        cFC = GameObject.Find("Managger").GetComponent<CheckForCountry>();

        cFC.SetDropdown(dp);

        dp.RefreshShownValue();
    }
}
