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
            string brthData = www.text;

            string brthData1 = brthData.Replace("\"1\"", "\"phoneCarrierByCountry\"");
            string brthData2 = brthData1.Replace("\"2\"", "\"phoneCarrierByCountry\"");
            string brthData3 = brthData2.Replace("\"3\"", "\"phoneCarrierByCountry\"");
            string brthData4 = brthData3.Replace("\"4\"", "\"phoneCarrierByCountry\"");
            string brthData5 = brthData4.Replace("\"5\"", "\"phoneCarrierByCountry\"");
            string brthData6 = brthData5.Replace("\"6\"", "\"phoneCarrierByCountry\"");
            string brthData7 = brthData6.Replace("\"7\"", "\"phoneCarrierByCountry\"");
            string brthData8 = brthData7.Replace("\"8\"", "\"phoneCarrierByCountry\"");
            PhoneCarrierAll pCA = JsonUtility.FromJson<PhoneCarrierAll>(brthData8);
        }
        else
        {
            Debug.LogError("CHECK COUNTRY" + www.error + www.text);
        }
    }
}
