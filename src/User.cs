/*
 * Keeps the signed-in user's state in static fields and calls the user endpoints under
 * api/v1/user/ through the shared Request. LogIn posts credentials. On success, CallbackApiKey
 * sets the returned apiKey header and asks for the current user. CallbackUserService then parses
 * the reply into data, copies it into the userData string dictionary, and refreshes any loading
 * screen, profile canvas and credit timer present in the scene. Register, edit, logout,
 * password-recovery and subscription calls follow the same pattern of headers set on Request plus
 * a static callback. Headers persist on Request, so every call except LogOut sets its own
 * Content-Type just before sending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class User : MonoBehaviour
{
	/// <summary>
	/// Prefix joined to each endpoint name, e.g. "authenticates" is sent as
	/// "api/v1/user/authenticates".
	/// </summary>
	private const string serviceUrl = "api/v1/user/";

	/// <summary>
	/// String copy of the last parsed user. Its keys are what UserDataUIFill.SetInfo matches
	/// against label object names. Entries are only added or overwritten here, never removed.
	/// </summary>
	public static Dictionary<string, string> userData = new Dictionary<string,string>();
	/// <summary>
	/// Set by CallbackUserService. The already* properties and the credit timer read it directly.
	/// </summary>
	public static UserData data;
	public static string userName;
	public static bool close = false;
    
	private static string response;

	/// <summary>
	/// Countdown to the next credit, seeded from data.segundosParaCredito and reduced by one second
	/// on each GetSecondsLeftForCredits call.
	/// </summary>
	private static TimeSpan secondsLeftForMoreCredits;

	/// <summary>
	/// Credentials of the last LogIn call, held until CallbackApiKey writes them to PlayerPrefs
	/// after a successful authentication.
	/// </summary>
	private static string userToUse;
	private static string passToUse;

	/// <summary>
	/// A profile counts as edited as soon as the first name is set; no other field is checked.
	/// </summary>
	public static bool alreadyEdited { 
		get {
			return alreadyFirstname;
		} 
	}

	/// <summary>
	/// Each already* property is true only when the field is non-null and has non-whitespace text,
	/// so a value of "  " counts as missing and DoEditRequest will report it through
	/// EditGratification.
	/// </summary>
	public static bool alreadyUsername { 
		get {
			return data.username != null && !string.IsNullOrEmpty(data.username.Trim());
		} 
	}

	public static bool alreadyFirstname { 
		get {
			return data.firstname != null && !string.IsNullOrEmpty(data.firstname.Trim());
		} 
	}

	public static bool alreadyLastname { 
		get {
			return data.lastname != null && !string.IsNullOrEmpty(data.lastname.Trim());
		} 
	}

	public static bool alreadyGender { 
		get {
			return data.gender != null && !string.IsNullOrEmpty(data.gender.Trim());
		} 
	}

	public static bool alreadyBirthdate { 
		get {
			return data.birthdate != null && !string.IsNullOrEmpty(data.birthdate.Trim());
		} 
	}

	public static bool alreadyPais { 
		get {
			return data.pais != null && !string.IsNullOrEmpty(data.pais.Trim());
		} 
	}

	public static bool alreadyCarrier { 
		get {
			return data.carrier != null && !string.IsNullOrEmpty(data.carrier.Trim());
		} 
	}

	public static bool alreadyAreaCode { 
		get {
			return data.areaCode != null && !string.IsNullOrEmpty(data.areaCode.Trim());
		} 
	}

	public static bool alreadyPhone { 
		get {
			return data.phone != null && !string.IsNullOrEmpty(data.phone.Trim());
		} 
	}

	public static bool alreadyEmail { 
		get {
			return data.email != null && !string.IsNullOrEmpty(data.email.Trim()) && !data.email.Contains("notRealEmailForUser" + data.id + "@gmail.com");
		} 
	}

	
    /// <param name="username">Username.</param>
    /// <param name="password">Password.</param>
    public static void LogIn(string username, string password) 
    {
        // Starts from empty headers before adding the form content type for authentication.
        Request.ClearHeaders();
        WWWForm form = new WWWForm();

        userName = username;
        form.AddField("username", username);
        form.AddField("password", password);
        Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        // CallbackApiKey reads userToUse and passToUse when it runs, so those must hold this
        // call's values by then.
        Request.DoOnServer(serviceUrl + "authenticates", true, form, CallbackApiKey);
		userToUse = username;
		passToUse = password;
    }

	public static void DoCurrent()
	{
		// Refreshes data with the key already stored in Request.apiKey, without authenticating
		// again. The empty Content-Type replaces a form or JSON type left by an earlier call.
		Request.SetHeader("apiKey", Request.apiKey);
		Request.SetHeader("Content-Type", string.Empty);
		Request.DoOnServer(serviceUrl + "current", true, CallbackUserService);
	}

    private static void CallbackApiKey(WWW www)
    {
		// The server reports bad credentials inside the body, so success needs no transport error
		// and neither "notCorrectPass" nor "noAccount" in the text.
		if (string.IsNullOrEmpty(www.error) && !www.text.Contains("notCorrectPass") && !www.text.Contains("noAccount"))
        {
            APIService apiService = JsonUtility.FromJson<APIService>(www.text);

			// The new key is set before the current-user request so that request, and later ones,
			// carry it.
			Request.SetHeader("apiKey", apiService.apiKey);
			Request.SetHeader("Content-Type", string.Empty);
			Request.DoOnServer(serviceUrl + "current", true, CallbackUserService);

			GoogleAnalyticsV4.instance.LogEvent("Flujo de login", "Login_Ingresar_OK", "Cuando el ingreso de user y pass es correcto", 4);
			            
			// Credentials are saved only after a successful authentication; CallbackUserService
			// replays them when a session is rejected.
			PlayerPrefs.SetString("user", userToUse);
			PlayerPrefs.SetString("pass", passToUse);

			PlayerPrefs.Save();
		}
		else
		{
			Debug.LogError("Error en CallbackAPI" + www.error + www.text);

			// The two checks are independent: a body with both markers shows two messages, while a
			// transport error with neither marker shows none.
			if (www.text.Contains("noAccount"))
			{
				ErrorMsj("Cuenta incorrecta");
			}

			if (www.text.Contains("notCorrectPass"))
			{
				ErrorMsj("Contraseña incorrecta");
			}

			GoogleAnalyticsV4.instance.LogEvent("Flujo de login", "Login_Ingresar_ERROR", "Cuando el ingreso de user y pass da error", 0);
        }
    }

	private static void CallbackUserService(WWW www)
	{
		// A rejected session is recovered by logging in again with the saved credentials, which
		// repeats the LogIn, CallbackApiKey and current-user sequence.
		if (www.text.Contains("userunauthorized"))
		{
			string savedUser = PlayerPrefs.GetString("user");
			string savedPass = PlayerPrefs.GetString("pass");

			LogIn(savedUser, savedPass);
		}
		else if (string.IsNullOrEmpty(www.error))
		{
			data = JsonUtility.FromJson<UserData>(www.text);

			// Each field is written either through the indexer or Add, so repeated refreshes keep
			// one entry per key. Keys such as "firstName" and "birthDate" are spelled differently
			// from the UserData fields, and UI label names must match these keys.
			if (userData.ContainsKey("id")) {
				userData["id"] = data.id;
			}
			else { 
				userData.Add("id", data.id);
			}

			if (userData.ContainsKey("apiKey")) {
				userData["apiKey"] = data.apiKey;
			}
			else { 
				userData.Add("apiKey", data.apiKey);
			}

			if (userData.ContainsKey("username")) {
				userData["username"] = data.username;
			}
			else { 
				userData.Add("username", data.username);
			}

			if (userData.ContainsKey("password")) {
				userData["password"] = data.password;
			}
			else { 
				userData.Add("password", data.password);
			}

			if (userData.ContainsKey("firstName")) {
				userData["firstName"] = data.firstname;
			}
			else { 
				userData.Add("firstName", data.firstname);
			}

			if (userData.ContainsKey("lastName")) {
				userData["lastName"] = data.lastname;
			}
			else { 
				userData.Add("lastName", data.lastname);
			}

			if (userData.ContainsKey("pais")) {
				userData["pais"] = data.pais;
			}
			else { 
				userData.Add("pais", data.pais);
			}

			if (userData.ContainsKey("paquetes")) {
				userData["paquetes"] = data.paquetes;
			}
			else { 
				userData.Add("paquetes", data.paquetes);
			}

			if (userData.ContainsKey("email")) {
				userData["email"] = data.email;
			}
			else { 
				userData.Add("email", data.email);
			}

			if (userData.ContainsKey("birthDate")) {
				userData["birthDate"] = data.birthdate;
			}
			else { 
				userData.Add("birthDate", data.birthdate);
			}

			if (userData.ContainsKey("credits")) {
				userData["credits"] = data.credits;
			}
			else { 
				userData.Add("credits", data.credits);
			}

			if (userData.ContainsKey("timeNextCredits")) {
				userData["timeNextCredits"] = data.timeNextCredits;
			}
			else { 
				userData.Add("timeNextCredits", data.timeNextCredits);
			}

			if (userData.ContainsKey("image")) {
				userData["image"] = data.image;
			}
			else { 
				userData.Add("image", data.image);
			}

			if (userData.ContainsKey("gender")) {
				userData["gender"] = data.gender;
			}
			else { 
				userData.Add("gender", data.gender);
			}

			if (userData.ContainsKey("carrier")) {
				userData["carrier"] = data.carrier;
			}
			else { 
				userData.Add("carrier", data.carrier);
			}

			if (userData.ContainsKey("areaCode")) {
				userData["areaCode"] = data.areaCode;
			}
			else { 
				userData.Add("areaCode", data.areaCode);
			}

			if (userData.ContainsKey("phone")) {
				userData["phone"] = data.phone;
			}
			else { 
				userData.Add("phone", data.phone);
			}

			if (userData.ContainsKey("premium")) {
				userData["premium"] = data.premium;
			}
			else { 
				userData.Add("premium", data.premium);
			}

			if (userData.ContainsKey("alreadySubscribed")) {
				userData["alreadySubscribed"] = data.alreadySubscribed;
			}
			else { 
				userData.Add("alreadySubscribed", data.alreadySubscribed);
			}

			if (userData.ContainsKey("desafiosGanados")) {
				userData["desafiosGanados"] = data.desafiosGanados;
			}
			else { 
				userData.Add("desafiosGanados", data.desafiosGanados);
			}
			if (userData.ContainsKey("jerarquiaDesafios")) {
				userData["jerarquiaDesafios"] = data.jerarquiaDesafios;

			}
			else { 
				userData.Add("jerarquiaDesafios", data.jerarquiaDesafios);
			}
			if (userData.ContainsKey("intercambiosHechos")) {
				userData["intercambiosHechos"] = data.intercambiosHechos;

			}
			else { 
				userData.Add("intercambiosHechos", data.intercambiosHechos);
			}
			if (userData.ContainsKey("intercambiosExtras")) {
				userData["intercambiosExtras"] = data.intercambiosExtras;

			}
			else { 
				userData.Add("intercambiosExtras", data.intercambiosExtras);
			}
			if (userData.ContainsKey("enabled")) {
				userData["enabled"] = data.enabled;

			}
			else { 
				userData.Add("enabled", data.enabled);
			}
			if (userData.ContainsKey("segundosParaCredito")) {
				userData["segundosParaCredito"] = data.segundosParaCredito;

			}
			else { 
				userData.Add("segundosParaCredito", data.segundosParaCredito);
			}
			if (userData.ContainsKey("trivias_restantes")) {
				userData["trivias_restantes"] = data.trivias_restantes;

			}
			else { 
				userData.Add("trivias_restantes", data.trivias_restantes);
			}			

			// Only scenes containing a LoadingManagger object receive the Log message.
			GameObject LoadingManagger = GameObject.Find("LoadingManagger");
			if(LoadingManagger != null)
			{				
				LoadingManagger.GetComponent<LoadingScreen>().SendMessage("Log");
			}


			// Makes the profile canvas re-read userData through UserDataUIFill.ReSetInfo.
			UserDataUIFill userUI = GameObject.Find("Canvas").GetComponent<UserDataUIFill>();
			if(userUI != null)
			{
				userUI.SendMessage("ReSetInfo");
			}

			// Profile completion is recomputed only while the Perfil scene is active.
			if (SceneManager.GetActiveScene().name == "Perfil")
			{
				ProfilePercentage.Instance.UpdatePercentaje();
			}

			// The seconds arrive as text, e.g. "90" becomes a 1 min 30 s countdown. A non-numeric
			// value makes double.Parse throw after userData and the UI have already been updated.
			double seconds = double.Parse(data.segundosParaCredito);
			secondsLeftForMoreCredits = TimeSpan.FromSeconds(seconds);

			if (BuyBarController.Instance != null)
				BuyBarController.Instance.UpdateTimeText();
		}
		else
		{			
			Debug.LogError("ERROR: " + www.error + " /n TEXT: " + www.text);
		}
	}

	//Cerrar Sesion
	public static void LogOut() 
    {
		// The logout request is sent first, but credentials, persistent objects and the scene are
		// cleared here without depending on CallbackLogOut's result.
		Request.DoOnServer(serviceUrl + "logout", true, CallbackLogOut);

		// Borra las credenciales guardadas
		PlayerPrefs.DeleteKey("user");
		PlayerPrefs.DeleteKey("pass");
		PlayerPrefs.Save();

		// Objects tagged DontDestroyTag are destroyed explicitly so they do not carry over into
		// the Splash scene.
		GameObject[] GameObjectsToDestroy = GameObject.FindGameObjectsWithTag("DontDestroyTag");

		// Destruye objetos que querés que sean persistentes
		for (int i = 0;i < GameObjectsToDestroy.Length; i++)
		{
			Destroy(GameObjectsToDestroy[i]);
		}

		SceneManager.LoadScene("Splash");
    }

	private static void CallbackLogOut(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.text);

			// Cached sticker and info files are deleted only when the logout reply has no
			// transport error.
			Request.ClearAllStickersCacheFile();
			Request.ClearAllInfoCacheFiles();
		}
		else 
		{
			Debug.LogError("Error en CallbackLogOut: " + www.error);
		};
	}

	public static void RegisterMinimum(string username)
	{
		// Shows the loader, which CallbackRegister removes on every outcome.
		Loader.InstanceLoader();

		UserDataRegister registerData = new UserDataRegister();
		registerData.username = username;

		// Only username is set on UserDataRegister, and the body is sent as UTF-8 JSON.
		string json = JsonUtility.ToJson(registerData);
		byte[] jsonByte = System.Text.Encoding.UTF8.GetBytes (json);

		Request.SetHeader("Content-Type", "application/json");
		Request.DoOnServer(serviceUrl + "registersMinimum", true, jsonByte, CallbackRegister);
	}

	private static void ErrorMsj(string error)
	{
		// Instantiates the ErrorMsj prefab from Resources under the scene's Canvas object,
		// centered and at unit scale, with the given text; a scene without Canvas cannot show it.
		GameObject message = (GameObject)Instantiate(Resources.Load("ErrorMsj"), GameObject.Find("Canvas").transform);

		message.GetComponentInChildren<Text>().text = error;
		message.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		message.GetComponent<RectTransform>().localScale = Vector3.one;
	}

	private static void CallbackRegister(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			// A reply can succeed at transport level and still carry an error marker, so the text
			// is checked before it is parsed.
			if (www.text.Contains("error.unhandled"))
			{
				ErrorMsj("Ocurrió un error desconocido. Por favor, intenta nuevamente en unos minutos.");
				Request.ClearHeaders();
			}
			else if (www.text.Contains("invalidUsername"))
			{
				GameObject logInMangger = GameObject.Find("LogInMng");
				logInMangger.GetComponent<LogInMng>().UserNameRegisterError();
				Request.ClearHeaders();
			}
			else
			{
				// Registration replies are read through the api_key field of APIServiceTest,
				// unlike login, which reads APIService.apiKey.
				APIServiceTest apiService = JsonUtility.FromJson<APIServiceTest>(www.text);

				Request.SetHeader("apiKey", apiService.api_key);

				GameObject logInMangger = GameObject.Find("LogInMng");
				logInMangger.GetComponent<LogInMng>().UserAcepted();
			}
		}
		else if (www.text.Contains("invalidUsername"))
		{
			// The invalidUsername marker is honoured even when the transport reports an error.
			GameObject logInMangger = GameObject.Find("LogInMng");
			logInMangger.GetComponent<LogInMng>().UserNameRegisterError();
			Request.ClearHeaders();
		}
		else
		{
			ErrorMsj("Ocurrió un error desconocido. Por favor, intenta nuevamente en unos minutos.");
			Request.ClearHeaders();
		}

		Loader.DestroyLoader();
	}

	//Pcontra perdida
	public static void ForgotPassword(string email)
	{
		// The server reply is only logged; the caller gets no result back.
		WWWForm form = new WWWForm();

		form.AddField("email", email);
		Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer(serviceUrl + "forgotPass", true, form, CallbackForgotPassService);
	}

	private static void CallbackForgotPassService(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.text);
		}
		else 
		{
			Debug.LogError("Error en ForgotPassword");
			Debug.Log(www.text);
		};
	}

	//Editar usuario
	public static void EditGratification(string field, Dictionary<string, string> data)
	{
		// Sends nothing when the field is absent from the dictionary.
		if (data.ContainsKey(field))
		{
			EditGratification(field, data[field]);
		}
	}

	public static void EditGratification(string field, string value)
	{
		// Each non-null field and value pair goes out as its own gratificationRegisters request,
		// and the reply is discarded.
		if (field != null && value != null)
		{
			WWWForm form = new WWWForm();

			form.AddField("field", field);
			form.AddField("value", value);
			Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
			Request.DoOnServer(serviceUrl + "gratificationRegisters", true, form, (www) => { });
		}
	}

	public static void EditUserMinimum(string mail, string password, string country)
	{
		UserEditableDataMinimum userJson = new UserEditableDataMinimum();

		userJson.email = mail;
		userJson.password = password;
		userJson.country = country;

		string json = JsonUtility.ToJson(userJson);
		byte[] jsonByte = System.Text.Encoding.UTF8.GetBytes (json);

		Request.SetHeader("Content-Type", "application/json");
		Request.DoOnServer(serviceUrl + "editMinimum", true, jsonByte, CallbackEditUserServiceMinimum);
		// The loader is shown after the request is issued and is removed by
		// CallbackEditUserServiceMinimum.
		Loader.InstanceLoader();
	}

	public static void EditUserImage(Dictionary<string, string> data)
	{
		EditProfilePick(data);
	}

	public static void EditUser(Dictionary<string, string> data)
	{
		DoEditRequest(data);
	}

	public static void EditProfilePick(Dictionary<string, string> data)
	{
		// The image is handled by the coroutine started by the name ImageToByte, with the
		// dictionary as its argument.
		StaticCorrutine.DoCoroutine ("ImageToByte", data);
	}

	public static void DoEditRequest(Dictionary<string, string> data)
	{
		// Fields that were still empty in data before this edit are first reported one by one to
		// gratificationRegisters; then all submitted fields go together in one request to edits.
		Loader.InstanceLoader();

		if (!alreadyUsername)
			EditGratification("username", data);

		if (!alreadyEmail)
			EditGratification("email", data);

		if (!alreadyAreaCode)
			EditGratification("areaCode", data);

		if (!alreadyBirthdate)
			EditGratification("birthDate", data);

		if (!alreadyCarrier)
			EditGratification("carrier", data);

		if (!alreadyFirstname)
			EditGratification("firstName", data);

		if (!alreadyGender)
			EditGratification("gender", data);

		if (!alreadyLastname)
			EditGratification("lastName", data);

		if (!alreadyPais)
			EditGratification("pais", data);

		if (!alreadyPhone)
			EditGratification("phone", data);

		UserEditableData userJson = new UserEditableData(); 

		// Keys that none of the checks below match are ignored, e.g. a "premium" entry sets
		// nothing in userJson.
		foreach (KeyValuePair<string, string> entry in data)
		{
			string field = entry.Key;
			string value = entry.Value;

			// Pads date parts of zero or one character with a leading zero, e.g. "1990-3-7"
			// becomes "1990-03-07" and an empty part becomes "0".
			if (field == "birthDate")
			{
				string[] words = value.Split('-');

				value = string.Empty;

				for (int i = 0; i < words.Length; i++)
				{
					if (words[i].Length <= 1)
					{
						words[i] = "0" + words[i];
					}

					value += words[i];
					if (i < words.Length - 1)
						value += "-";
				} 
			}
			if (field == "areaCode")
			{
				userJson.areaCode = value;
			}  
			if (field == "password")
			{
				userJson.password = value;

			}
			if (field == "birthDate")
			{
				userJson.birthDate = value;

			}
			if (field == "pais")
			{
				userJson.country = value;

			}
			if (field == "firstName")
			{
				userJson.firstName = value;

			}
			if (field == "gender")
			{
				userJson.gender = value;

			}
			if (field == "lastName")
			{
				userJson.lastName = value;

			}			
			if (field == "phone")
			{
				userJson.phone = value;

			}
			if (field == "username")
			{
				userJson.username = value;

			}
			if (field == "image")
			{
				userJson.image = value;

			}
			if (field == "email")
			{
				userJson.email = value;

			}
			if (field == "carrier")
			{
				userJson.carrier = value;
			}
		}

		string json = JsonUtility.ToJson(userJson);
		byte[] jsonByte = System.Text.Encoding.UTF8.GetBytes (json);

		Request.SetHeader("Content-Type", "application/json");
		Request.DoOnServer(serviceUrl + "edits", true, jsonByte, CallbackEditUserService);
	} 

	private static void CallbackEditUserService(WWW www)
	{
		// A duplicate-entry database error in the reply takes the success path: the UI still
		// reloads from the server, and then the duplicate-email message is shown.
		if (string.IsNullOrEmpty(www.error) || www.text.Contains("Integrity constraint violation: 1062 Duplicate entry"))
		{
			UserEditableData userJson = new UserEditableData(); 
			string json = JsonUtility.ToJson(new EditUserRequestData (userJson));

			// ReloadInfo calls User.DoCurrent, so the canvas ends up showing server values rather
			// than what was typed.
			GameObject.Find("Canvas").GetComponent<UserDataUIFill>().SendMessage("ReloadInfo");

			Debug.Log(www.text);

			if (www.text.Contains("Integrity constraint violation: 1062 Duplicate entry"))
			{
				ErrorMsj("La dirección de e-mail ingresada ya ha sido registrada anteriormente por un usuario");
			}
		}
		else 
		{
			ErrorMsj("No se pudo editar la informacion");
		};

		// The loader opened by DoEditRequest is closed on both outcomes.
		Loader.DestroyLoader();		
	}

	private static void CallbackEditUserServiceMinimum(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			UserEditableDataMinimum userJson = new UserEditableDataMinimum();
			string json = JsonUtility.ToJson(userJson);
		}
		else 
		{
			ErrorMsj("Los datos son erroneos, intentalo de nuevo");
		};

		// Closes the loader opened by EditUserMinimum, whether or not the edit succeeded.
		Loader.DestroyLoader();		

	}

	public static TimeSpan GetSecondsLeftForCredits()
	{
		// Each call removes one second before returning, so the countdown follows real time only
		// if it is polled once per second, e.g. starting at 90 s, two calls return 88 s.
		UpdateTimeLeftForCredits();
		return secondsLeftForMoreCredits;
	} 

	/// <summary>
	/// Updates the time left for more credits.
	/// </summary>
	private static void UpdateTimeLeftForCredits() 
	{
		secondsLeftForMoreCredits -= new TimeSpan(0,0,0,1);
		// Writes the countdown back as text so data stays in step; nothing here stops it from
		// going below zero.
		data.segundosParaCredito = secondsLeftForMoreCredits.TotalSeconds.ToString(); 
	}

	//Usuario suscripto
	public static void GetUserSubscription(Action<SubscriptionRequestData> callback) 
	{
		Request.SetHeader("Content-Type", string.Empty);
		// The body is parsed into SubscriptionRequestData and handed to callback whatever the
		// transport outcome.
		Request.DoOnServer(serviceUrl + "userSubscription", true, (www) => 
			{
				SubscriptionRequestData subsData = JsonUtility.FromJson<SubscriptionRequestData>(www.text);
				callback (subsData);
			});
	}
}
