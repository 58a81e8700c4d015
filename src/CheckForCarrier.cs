/*
 * On start, downloads the carrier list from the server and parses it into a PhoneCarrierAll,
 * logging the error text on failure. JsonUtility needs fixed field names, so before parsing, the
 * keys "1" through "8" are all renamed to phoneCarrierByCountry. They can then be read into a
 * single field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckForCarrier : MonoBehaviour
{
    InterfaceActions iA;
    public Dictionary<int, PhoneCarrierByCountry> carrierDic = new Dictionary<int, PhoneCarrierByCountry>();
    // Use this for initialization
    void Start()
    {
        iA = GetComponent<InterfaceActions>();
        StartCoroutine(CheckCarrier());
    }

    IEnumerator CheckCarrier()
    {
        WWW www = new WWW(Request.server +
        "api/v1/commons/carriers");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            string carriersText = www.text;

            // Each Replace matches the quoted text anywhere in the response, keys or values alike,
            // and numbers beyond 8 are left unchanged.
            carriersText = carriersText.Replace("\"1\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"2\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"3\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"4\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"5\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"6\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"7\"", "\"phoneCarrierByCountry\"");
            carriersText = carriersText.Replace("\"8\"", "\"phoneCarrierByCountry\"");
            PhoneCarrierAll carriers = JsonUtility.FromJson<PhoneCarrierAll>(carriersText);
        }
        else
        {
            Debug.LogError("CHECK COUNTRY" + www.error + www.text);
        }
    }
}
