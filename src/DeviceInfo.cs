using UnityEngine;

/// <summary>
/// Holds the Android Build infos
/// </summary>
public class DeviceInfo
{
    /// <summary>
    /// Android build values, one field per property.
    /// </summary>
    public string CODENAME;
    public string INCREMENTAL;
    public string RELEASE;
    public int SDK;
}
