#region Libraries
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
#endregion

/// <summary>
/// Holds one section's data and its pages, keyed by page number.
/// </summary>
public class CSection : MonoBehaviour 
{
	private SectionInfo sectionData;
	private Dictionary<int, CPage> pages = new Dictionary<int, CPage>();
	private bool debugFlag = true;

	#region Constructors
	/// <summary>
	/// <para>Constructor.- CSection</para>
	/// <para>Pre-Cond.- Should be used in CAlbum</para>
	/// <para>Post-Cond.- Only the ID of the section is kept; its pages are requested later through GetSectionPages</para>
	/// </summary>
	public CSection(int idSection)
	{
		sectionData = new SectionInfo();
		sectionData.id = idSection;
	}

	/// <summary>
	/// <para>Constructor.- CSection</para>
	/// <para>Pre-Cond.- Should be used in CAlbum</para>
	/// <para>Post-Cond.- If the information is preloaded, the process is avoided and just the class attribute is kept</para>
	/// </summary>
	public CSection(SectionInfo sectionDataPreloaded)
	{
		sectionData = sectionDataPreloaded;
	}
	#endregion
	/// <summary>
	/// <para>Method.- GetSectionPages</para>
	/// </summary>
	public void GetSectionPages()
	{
		// Uses the same endpoint as AlbumServices.GetSeccionAndOthers, but reads only
		// current.pages.
		Request.DoOnServer("api/v1/seccion/get_seccion_and_others/" + sectionData.id, true, CallbackGetSectionPages);
	}

	/// <summary>
	/// <para>Method.- CallbackGetSectionPages</para>
	/// </summary>
	void CallbackGetSectionPages(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			JSONNode albumsJSON = JSON.Parse(www.text);
			PageInfo pageInfo = new PageInfo();
			for (int i = 0; i < albumsJSON["current"]["pages"].Count; ++i)
			{
				pageInfo = new PageInfo();
				pageInfo.id = albumsJSON["current"]["pages"][i]["id"].AsInt;
				pageInfo.seccionId = albumsJSON["current"]["pages"][i]["seccion"].AsInt;
				pageInfo.number = albumsJSON["current"]["pages"][i]["number"].AsInt;
				// The page image comes from the "backgroundImage" key.
				pageInfo.image = albumsJSON["current"]["pages"][i]["backgroundImage"];
				if (debugFlag)
					Debug.Log("ID: " + pageInfo.id + "- Seccion ID: " + pageInfo.seccionId + "- Number: " + pageInfo.number + "- URL Image: " + pageInfo.image + ".");
				// Pages are keyed by number, not by id. A repeated number throws
				// ArgumentException, and so does calling GetSectionPages twice on one instance.
				pages.Add(pageInfo.number, new CPage(pageInfo));
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
	}
}
