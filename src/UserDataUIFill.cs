/*
 * Fills a profile or ranking canvas from User.userData, User.data and Desafios.rankUsers. SetInfo
 * runs at Start, except in the Desafios scene, and again whenever User's callbacks send ReSetInfo.
 * It copies each userData value into the Text whose object name matches the key, toggles the
 * premium panels and loads the profile picture, then calls SetRankInfo. ReloadInfo asks User for
 * fresh data, which returns to SetInfo through that same message. Images are fetched by
 * coroutines, and cancelling a subscription goes through popUp and PagosServices.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class UserDataUIFill : MonoBehaviour
{
	/// <summary>
	/// Points at the first enabled component and is cleared only when that same component is
	/// disabled; OnUnsuscribed refreshes through it.
	/// </summary>
	public static UserDataUIFill instance;

	public PopUpController popUp;

	/// <summary>
	/// Each Text is matched by its GameObject name against the userData keys.
	/// </summary>
	public List<Text> labelsUser;
	public List<InputField> birthDateLbl;
	public List<InputField> contra;
	public List<GameObject> RankSecctions;
	public GameObject playerSection;

	public GameObject profilePick;
	public GameObject onPremium;
	public GameObject offPremium;
	private string username;
	private string usernameRank;
	public Text userRank;
	public Text timeForCredits;
	public bool isPerfil;
	public GameObject blackPanelprofilePic;

	public GameObject cancelSubscription;

	private bool insedeTopFour = false;

	/// <summary>
	/// Filled by the GetUserSubscription reply in SetInfo and read by OnUnsuscribe.
	/// </summary>
	private SubscriptionRequestData subscriptionData;

	void Start()
	{
		if (SceneManager.GetActiveScene().name != "Desafios")
			SetInfo ();
	}

	void OnEnable ()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	void OnDisable ()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void ReloadInfo ()
	{
		StartCoroutine("MyReload");		
	}

	public IEnumerator MyReload ()
	{
		// Defers DoCurrent to the end of the frame, after the calling handler has finished.
		yield return new WaitForEndOfFrame ();
		User.DoCurrent();
	}

	public void ReSetInfo ()
	{
		SetInfo();
	}

	public void SetRankInfo()
	{
		if (userRank != null)
			userRank.text = User.data.jerarquiaDesafios;

		List<Dictionary <string,string>> infoUser = Desafios.rankUsers;

		// The last RankSecctions entry is never filled from rankUsers, e.g. 5 sections and 10
		// users show rows 0 to 3.
		for (int i = 0; i < RankSecctions.Count - 1 && i < infoUser.Count; i++) 
		{
			Text[] texts = RankSecctions[i].GetComponentsInChildren<Text>();
			Image[] images = RankSecctions[i].GetComponentsInChildren<Image>();

			foreach(KeyValuePair<string,string> kvp in infoUser[i])
			{
				var key = kvp.Key;
				var value = kvp.Value;

				string textName;

				// Every Text whose object name equals the key receives the value.
				for (int j = 0; j < texts.Length; j++)
				{		
					textName = texts[j].gameObject.name;
					if(textName == key)
					{
						texts[j].text = value;
					}
				}

				if (key == "name")
				{
					// usernameRank holds the name of the current row and is compared with username
					// below, so the row's "name" entry must be visited before its "jerarquia"
					// entry.
					usernameRank = value;
				}

				if (key=="icon")
				{
					string icono = infoUser[i]["icon"];
					// Icon paths are relative to Request.server.
					icono = Request.server + icono;
					for (int j = 0; j < images.Length; j++)
					{
						textName = images[j].gameObject.name;
						if(textName == "Picture")
						{
							StartCoroutine(CheckIfImageWorks(icono, images[j].gameObject));
						}

					}
				}

				if (key=="jerarquia")
				{
					for (int j = 0; j < images.Length; j++)
					{
						textName = images[j].gameObject.name;
						if(textName == "RankPatin")
						{
							// Each rank value loads a Resources texture of the same name as the
							// row's sprite, and on the user's own row also writes the rank into
							// userRank.
							if (value == "inicial") 
							{
								images[j].sprite = SpriteCreator.Create (Resources.Load<Texture2D> ("inicial"));
								if (username == usernameRank && userRank != null)
								{
									userRank.text = "inicial";
								}
							}
							if (value == "bronce") 
							{
								images[j].sprite = SpriteCreator.Create (Resources.Load<Texture2D> ("bronce"));
								if (username == usernameRank && userRank != null)
								{
									userRank.text = "bronce";
								}
							}
							else if (value == "plata") 
							{
								images[j].sprite = SpriteCreator.Create (Resources.Load<Texture2D> ("plata"));
								if (username == usernameRank && userRank != null)
								{
									userRank.text = "plata";
								}
							}
							else if (value == "oro") 
							{
								images[j].sprite = SpriteCreator.Create (Resources.Load<Texture2D> ("oro"));
								if (username == usernameRank && userRank != null)
								{
									userRank.text = "oro";
								}
							}
							else if (value == "luna") 
							{
								images[j].sprite = SpriteCreator.Create (Resources.Load<Texture2D> ("luna"));
								if (username == usernameRank && userRank != null)
								{
									userRank.text = "luna";
								}
							}
						}
					}
				}
			}
		}
	}



	public void SetInfo()
	{
		// Nothing is filled in the Ayuda scene.
		if (SceneManager.GetActiveScene().name.CompareTo("Ayuda") == 0)
			return;

		if (blackPanelprofilePic)
		{
			StartCoroutine(CheckIfImageWorks("file:///" + Application.persistentDataPath + "/ProfilePic_01.png", blackPanelprofilePic));
		}

		if (cancelSubscription != null)
		{
			// The cancel button stays hidden until the subscription reply shows an active
			// subscription.
			cancelSubscription.SetActive(false);

			User.GetUserSubscription(s =>
				{
					if (s != null && s.subscription != null)
					{
						subscriptionData = s;
						cancelSubscription.SetActive(s.subscription.active);
					}
				});
		}

		Dictionary <string,string> userDataList = User.userData;

		foreach(KeyValuePair<string,string> kvp in userDataList)
		{
			var key = kvp.Key;
			var value = kvp.Value;
			
			for (int i = 0; i < labelsUser.Count; i++)
			{
				if(labelsUser[i].name == key)
				{
					labelsUser[i].text = value;

					// Values containing either marker are shown as empty.
					if (value.Contains("notRealEmailForUser"))
					{					
						labelsUser[i].text = string.Empty;
					}
					else if (value.Contains("@app-domain.example"))
					{
						labelsUser[i].text = string.Empty;
					}
				}
			}

			if (key == "premium")
			{
				// Premium is on only for the exact string "true"; offPremium must be set whenever
				// onPremium is.
				if (kvp.Value == "true")
				{
					if (onPremium != null)
					{
						onPremium.SetActive(true);
						offPremium.SetActive(false);	

					}
				}
				else
				{
					if (onPremium != null)
					{
						onPremium.SetActive(false);
						offPremium.SetActive(true);   
					}
				}
			}



			if (isPerfil)
			{
				if (key == "username")
				{
					username = value;
				}
				
				if (key == "image")
				{
					string url = kvp.Value;

					// Any non-empty image value loads the locally saved ProfilePic_01.png rather
					// than the URL itself; otherwise a gender avatar is used, with the male avatar
					// also as the default.
					if (url != string.Empty)
					{
						url = "file:///" + Application.persistentDataPath + "/ProfilePic_01.png";

						StartCoroutine (CheckIfImageWorks(url, profilePick));
					}
					else if (User.data.gender == "F")
					{
						url = "avatar_usuario_f";

						profilePick.GetComponent<Image>().sprite = SpriteCreator.Create (Resources.Load<Texture2D> (url));
					} 
					else if (User.data.gender == "M")
					{
						url = "avatar_usuario_m";

						profilePick.GetComponent<Image>().sprite = SpriteCreator.Create (Resources.Load<Texture2D> (url));
					} 
					else
					{
						url = "avatar_usuario_m";
	
						profilePick.GetComponent<Image>().sprite = SpriteCreator.Create (Resources.Load<Texture2D> (url));
					} 
				}
			}
		}

		SetRankInfo();
	}

	public void DoSetImage(string url, GameObject pick)
	{
		StartCoroutine(SetImage(url, pick));
	}

	IEnumerator CheckIfImageWorks(string url, GameObject pick)
	{			
		WWW www = new WWW(url);
		yield return www;

		// The URL is fetched once as a probe, and only a body without "errorCode" leads SetImage
		// to fetch it a second time.
		if (!www.text.Contains("errorCode"))
		{			
			StartCoroutine(SetImage(url, pick));
		}
	}

	IEnumerator SetImage(string url, GameObject pick)
	{
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error) && pick != null)
		{
			Texture2D tex = www.texture;
			www.LoadImageIntoTexture(tex);
			tex.filterMode = FilterMode.Bilinear;

			RawImage rawImage = pick.GetComponent<RawImage>();

			if (rawImage)
				pick.GetComponent<RawImage>().texture = tex;

			Image image = pick.GetComponent<Image>();

			if (image)
				pick.GetComponent<Image>().sprite = SpriteCreator.Create (tex);

			AspectRatioFitter aspectFitter = pick.GetComponent<AspectRatioFitter>();

			if (aspectFitter) 
			{
				aspectFitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
				// A 400×200 texture gives a ratio of 2.0, and EnvelopeParent then covers the
				// parent while keeping that ratio.
				aspectFitter.aspectRatio = (float)tex.width / tex.height;
			}			
		}

		www.Dispose();
		www = null;
	}

	public void CancelSubscription()
	{
		popUp.Show("¿Desea desuscribirse? Seguirá siendo premium hasta que venza el paquete adquirido", 
			"Cancelar suscripción", 
			OnUnsuscribe, 
			true);
	} 

	private void OnUnsuscribe()
	{
		// subscriptionData is set only when SetInfo received a subscription, which is also what
		// makes the cancel button visible.
		if(subscriptionData.subscription.status.Equals("notsuscribed"))
		{
			popUp.Show("No se puede desuscribir, no estás suscrito",
				"Aceptar",
				null,
				false);
		}
		else
		{
			cancelSubscription.SetActive(false);

			// Payment "mpago" cancels through UnsuscribeMP; any other payment goes through
			// UnsuscribeTCB with the user's phone number and carrier id.
			if(subscriptionData.subscription.payment.Equals("mpago"))
			{
				PagosServices.UnsuscribeMP(OnUnsuscribed);
			}
			else
			{
				PagosServices.UnsuscribeTCB(User.data.phoneNumber,
					User.data.carrierId,
					0,  
					OnUnsuscribed);
			}
		}
	}

	private void OnUnsuscribed()
	{
		GoogleAnalyticsV4.instance.LogEvent("application", "unsubscription", "ok", 0);

		popUp.Show("Desuscripcion exitosa, seguirá siendo premium hasta que venza el paquete adquirido",
			"Aceptar",
			null,
			false);

		// Refreshes through the static instance rather than this component.
		instance.ReSetInfo();
	}
}
