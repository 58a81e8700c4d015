using UnityEngine;

/// <summary>
/// Package details: name, version code and name, and install and update times.
/// </summary>
public class PackageInfo
{
	public  string packageName;
	public  int versionCode;
	public  string versionName;
	public  long lastUpdateTime;
	public  long firstInstallTime;
}
