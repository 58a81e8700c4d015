/*
 * Serializable wrapper for an array of store pack records, all stored as strings.
 */
using UnityEngine;

[System.Serializable]
public class StorePacks
{
    public StorePacksData[] data;
}

[System.Serializable]
public class StorePacksData
{
    public string compraInApp;
    public string credits;
    public string currency;
    public string name;
    public string price;
}
