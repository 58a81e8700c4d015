/*
 * Downloads the country list on start and keeps two lists, the country records and their names,
 * each sorted by name. SetDropdown replaces a dropdown's options with the names. When the user has
 * a country id stored, it selects the entry whose record id matches. The download runs
 * asynchronously, so a dropdown filled before it finishes gets no options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckForCountry : MonoBehaviour
{

    InterfaceActions iA;
    List<string> mycountryNames = new List<string>();
    public List<Countrys> myCountry = new List<Countrys>();
    // Use this for initialization
    void Start()
    {
        iA = GetComponent<InterfaceActions>();
        StartCoroutine(CheckCountry());
    }

    IEnumerator CheckCountry()
    {
        WWW www = new WWW(Request.server + "api/v1/commons/countries");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            SimpleJSON.JSONNode countryJson = SimpleJSON.JSONNode.Parse(www.text);
            SimpleJSON.JSONArray countryArray = countryJson.AsArray;

            for (int i = 0; i < countryArray.Count; i++)
            {
                myCountry.Add(JsonUtility.FromJson<Countrys>(countryArray[i].ToString()));
            }

            for (int i = 0; i < myCountry.Count; i++)
            {
                mycountryNames.Add(myCountry[i].name);
            }

            SortCountries();

            // Added after sorting, so the prompt always sits last, at an index equal to the
            // country count, and matches no record.
            mycountryNames.Add("Elige aqui");
        }
        else
        {
            Debug.LogError("CHECK COUNTRY" + www.error + www.text);
        }
    }

    public void SetDropdown(Dropdown drop)
    {
        drop.ClearOptions();
        drop.AddOptions(mycountryNames);

        if (User.data.pais != null)
        {
            if (User.data.pais != "")
                DoIfCountryExist(drop);
        }
    }

    public void DoIfCountryExist(Dropdown drop)
    {
        int countryID = int.Parse(User.data.pais);
        for (int i = 0; i < myCountry.Count; i++)
        {
            if (myCountry[i].id == User.data.pais)
            {
                // Record index i is valid as a dropdown index because both lists are sorted by
                // name and the prompt comes after every country.
                drop.value = i;

            }
        }
    }

    void SortCountries()
    {
        mycountryNames.Sort();
        myCountry.Sort((c1, c2) => c1.name.CompareTo(c2.name));
    }
}
