/*
 * Runs a horizontal bar of sticker slots built from a fixed set of holder objects. It fetches the
 * stickers still to be placed from the server and turns them into StickerData. It hands them out
 * to the holders in turn and, when there are more stickers than holders, recycles holders from one
 * end of the row to the other as the container scrolls. Each frame, Update eases the bar toward
 * its shown or hidden spot, runs the press-and-hold pick-up of a holder and keeps the row in
 * bounds. In the Album scene the current section's stickers come first, and SendAlbumInfo reloads
 * that scene on another sticker's section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StickerParaPegarManager : MonoBehaviour
{
	/// <summary>
	/// Holders are moved to this layer in AddDraggable; the raycast mask 256 in CheckDragAndDrop is
	/// 1 &lt;&lt; 8, the same layer.
	/// </summary>
	private const int DRAGGABLE_LAYER = 8;

	[HideInInspector]
	public Dictionary<int, StickerData> stickersData = new Dictionary<int, StickerData>();

	[HideInInspector]
	public GameObject firstSticker;

	[HideInInspector]
	public GameObject lastSticker;
	public GameObject rightLimit;
	public GameObject leftLimit;
	public RectTransform stickerContainer;
	public GameObject[] stickerHolders;
	private int holderCount;
	private int stickerCount;
	/// <summary>
	/// Overwritten in Start by the measured gap between the first two holders.
	/// </summary>
	private float offset = 20f;
	/// <summary>
	/// Leftmost x the container may reach, always zero or negative; ScrollUpdate enforces it only
	/// while applyRightDragLimit is set.
	/// </summary>
	private float rightLimitVal;
	/// <summary>
	/// True only when there are more stickers than holders, so holders must be recycled while
	/// scrolling.
	/// </summary>
	private bool allowLoop;
	private bool slideAllTheWayToBeggining;
	private Vector2 destPos;
	private Vector2 originalPos;
	public RectTransform stickerBar;
	public Image showbarBtnImg;
	public bool allowDragAndDrop;
	private float originalY;
	/// <summary>
	/// Layout positions recorded once in AddDraggable, so Rebuild and RebuildAndDownload can
	/// restore the row after recycling has moved holders.
	/// </summary>
	private Vector2[] originalPositions;
	private bool organizeStickersBySection;
	public RectTransform stickersViewport;
	private Vector2 destViewportPos;
	private Vector2 originalViewPortPos;
	private bool showBar;
	private float slideValue;
	private Touch t;
	private Transform currTr;
	private RaycastHit2D holderHit;
	private bool slideAllTheWayToTheBeggining;
	private bool slideDone;
	private bool slideSrickersViewport;
	/// <summary>
	/// Seconds the pointer has stayed down without horizontal movement; once above dragHoldTime, a
	/// holder under it is picked.
	/// </summary>
	public float stationaryTime;
	public float dragHoldTime;
	/// <summary>
	/// Sibling index the picked holder had before it was raised to the top, restored on release.
	/// </summary>
	private int siblingIndex;
	public Color color;
	private bool rebuild;
	public ScrollRect scrollrect;
	private int lastStickerDataIdLoaded;
	private float stickerWidth;
	private int currSectionStickerCount;
	private List<StickerData> currSectionSticker = new List<StickerData>();

	/// <summary>
	/// Set when BringToEnd runs past the last sticker; it stops further recycling to the end and
	/// turns on the clamp at rightLimitVal.
	/// </summary>
	private bool applyRightDragLimit;

	// Drag
	private Vector2 initPos;
	private Vector2 currentPos;

	/// <summary>
	/// Static, so the values outlive the scene reload done in SendAlbumInfo; Start clears them only
	/// in the "My Stickers" scene.
	/// </summary>
	private static int shortcutStickerID = -1;
	private static int shortcutStickerHolderID = -1;

	private void Start()
	{
		if (SceneManager.GetActiveScene().name == "My Stickers") {
			shortcutStickerID = -1;
			shortcutStickerHolderID = -1;
		}

		// Gap between adjacent holders: holder 1's x minus holder 0's x minus holder 0's width.
		// Needs at least two holders; for x at 0 and 120 with width 100 it gives 20.
		offset = stickerHolders [1].GetComponent<RectTransform> ().anchoredPosition.x - stickerHolders [0].GetComponent<RectTransform> ().anchoredPosition.x - stickerHolders [0].GetComponent<RectTransform> ().rect.width;
		originalPos = stickerBar.anchoredPosition;

		if (stickersViewport) {
			originalViewPortPos = stickersViewport.anchoredPosition;
		}

		originalY = stickerContainer.anchoredPosition.y;
		allowLoop = true;
		holderCount = stickerHolders.Length;
		// Must run after holderCount is set, since it sizes originalPositions from it.
		AddDraggable ();

		if (SceneManager.GetActiveScene().name == "Album") {
			organizeStickersBySection = true;

		}

		// The request starts here; the holders are filled later in CallbackFiguritasParaPegar.
		GetFiguritasParaPegar ();
		ShowStickerBar (true);
	}

	/// <summary>
	/// Gives every holder a disabled MyDraggable that returns to its own RectTransform, puts it on
	/// the draggable layer and records its starting position.
	/// </summary>
	private void AddDraggable()
	{
		int holderIndex = 0;
		originalPositions = new Vector2[holderCount];

		foreach (GameObject holder in stickerHolders)
		{
			holder.AddComponent<MyDraggable>();
			holder.layer = DRAGGABLE_LAYER;
			holder.GetComponent<MyDraggable>().parentToReturnTo = holder.GetComponent<RectTransform>();
			holder.GetComponent<MyDraggable>().enabled = false;
			originalPositions[holderIndex] = holder.GetComponent<RectTransform>().anchoredPosition;
			holderIndex++;
		}
	}

	public void ShowStickerBar(bool pShow)
	{
		showBar = pShow;

		// The toggle image is turned 180 degrees while the bar is shown.
		Vector3 rotation = ((!showBar) ? Vector3.zero : new Vector3(0f, 0f, 180f));
		showbarBtnImg.GetComponent<RectTransform> ().localRotation = Quaternion.Euler(rotation);
		// Shown means raised by 65% of the bar's height, e.g. 130 units for a 200-unit bar; Update
		// then eases the bar there.
		destPos = ((!showBar) ? originalPos : new Vector2(originalPos.x, originalPos.y + stickerBar.rect.height * 0.65f));

		slideValue = stickerBar.rect.height * 0.7f;
		// StickerManager is given 90% of the 70% slide, i.e. 63% of the bar height, and told
		// whether the bar is shown.
		StickerManager.instance.AllowMoreBottomLimitVal (showBar, slideValue * 0.9f);

		// The viewport slide is dropped to zero when StickerManager's container y is not above the
		// slide distance.
		slideValue = ((StickerManager.instance.GetStickerContainerYPos () <= slideValue) ? 0f : slideValue);	
		destViewportPos = ((!showBar) ? originalViewPortPos : new Vector2 (originalViewPortPos.x, originalViewPortPos.y + slideValue));
	}

	public void StickerBarClick()
	{
		showBar = !showBar;

		ShowStickerBar (showBar);
	}

	/// <summary>
	/// Returns every holder to an empty, loading state: texts and texture cleared, downloading icon
	/// on, scale reset, button off. holderID is reset to its index in stickerHolders.
	/// </summary>
	private void ClearStickerInfo()
	{
		int holderIndex = 0;

		foreach (GameObject holder in stickerHolders)
		{
			holder.GetComponent<StickerHolder>().ResetStickerHolder();
			holder.transform.Find("StickerNumber").GetComponent<Text>().text = string.Empty;
			holder.transform.Find("ComentsAmmount").GetComponent<Text>().text = string.Empty;
			holder.transform.Find("LikesAmmount").GetComponent<Text>().text = string.Empty;
			holder.transform.Find("StickerImage").GetComponent<RawImage>().texture = null;
			holder.transform.Find("DownloadingIcon").gameObject.SetActive(true);
			holder.transform.localScale = Vector3.one;
			holder.GetComponent<StickerHolder>().holderID = holderIndex;
			holder.GetComponent<Button>().enabled = false;
			// Holders that AdjustScrollRect turned off for a shorter list come back for this one.
			holder.SetActive(true);
			holderIndex++;
		}
	}

	private void Update()
	{
		// Eases the bar toward destPos at a fixed rate, so a show or hide set by ShowStickerBar
		// plays out over several frames.
		stickerBar.anchoredPosition = Vector2.Lerp(stickerBar.anchoredPosition, destPos, Time.deltaTime * 8f);

		if (allowDragAndDrop) {
			CheckDragAndDrop ();
		}

		// Runs each frame, so looping and edge clamping follow the container whether the
		// ScrollRect or a rewind moved it.
		CheckStickerPos();

		if (slideAllTheWayToTheBeggining) {
			stickerContainer.anchoredPosition = Vector2.Lerp (stickerContainer.anchoredPosition, new Vector2 (0f, originalY), Time.deltaTime * 8f);

			// A lerp never quite reaches zero, so the rewind counts as done within one unit of the
			// start and then signals RewindAndDonwload.
			if (stickerContainer.anchoredPosition.x > -1f) {
				slideAllTheWayToTheBeggining = false;
				slideDone = true;
			}

		}
	}

	private void CheckDragAndDrop()
	{
		// Holding still is timed per frame: horizontal mouse motion, a second touch, releasing or
		// not pressing all reset the timer.
		if (Input.GetMouseButton (0)) {
			if (Input.GetAxis ("Mouse X") != 0) {
				stationaryTime = 0;
			}

			if (Input.touchCount > 1) {
				stationaryTime = 0;

				if (currTr) {
					ReleaseSticker(currTr);
				}

					
			} else {
				stationaryTime += Time.deltaTime;
				if (stationaryTime > dragHoldTime) {
					// Layer mask 256 limits hits to holders on DRAGGABLE_LAYER.
					holderHit = Physics2D.Raycast(Input.mousePosition, Vector3.forward, 500f, 256);
					if (holderHit.collider && holderHit.collider.transform.GetComponent<MyDraggable>()) {
						// Pressing on a different holder while one is held only releases the held
						// one; the release resets the timer, so the new one needs a full hold
						// before it is picked.
						if (currTr && currTr != holderHit.collider.transform) {
							ReleaseSticker(currTr);
						} else {
							if (holderHit.collider.transform != currTr) {
								currTr = holderHit.collider.transform;
								PickSticker (currTr);
							}	
						}
					}
				}
					

			}

		} else if(Input.GetMouseButtonUp(0)){
			stationaryTime = 0;

			if (currTr) {
				ReleaseSticker(currTr);
			}
		} else {
			stationaryTime = 0;
		}
	}

	/// <summary>
	/// Disables this object's ScrollRect so the row stays put, tints and enlarges the sticker image
	/// and enables its MyDraggable. It raises the holder to last sibling so it draws above the
	/// others.
	/// </summary>
	private void PickSticker(Transform tr)
	{
		MyDraggable.OnBeginDrag ();
		GetComponent<ScrollRect> ().enabled = false;
		stationaryTime = 0;
		tr.Find ("StickerImage").GetComponent<RawImage> ().color = color;
		tr.Find ("StickerImage").localScale += new Vector3 (0.4f,0.4f,0.4f);
		tr.GetComponent<MyDraggable> ().enabled = true;
		print (tr.name + " Picked");
		GetComponent<BoxCollider2D> ().enabled = true;
		siblingIndex = tr.GetSiblingIndex ();
		tr.SetAsLastSibling();
	}

	/// <summary>
	/// Undoes PickSticker in reverse: scrolling back on, sibling order and image look restored,
	/// draggable released, collider off.
	/// </summary>
	private void ReleaseSticker(Transform tr)
	{
		GetComponent<ScrollRect> ().enabled = true;
		tr.SetSiblingIndex (siblingIndex);
		stationaryTime = 0;
		tr.Find ("StickerImage").GetComponent<RawImage> ().color = Color.white;
		tr.Find ("StickerImage").localScale -= new Vector3 (0.4f,0.4f,0.4f);
		tr.GetComponent<MyDraggable>().Release ();
		print (tr.name + " Dropped");
		currTr = null;
		GetComponent<BoxCollider2D> ().enabled = false;
		// MyDraggable.OnEndDrag runs 0.1 seconds later instead of at once, so for that moment
		// MyDraggable state, which SendAlbumInfo checks through IsDragging, is still as it was
		// before the end call.
		Invoke ("EndDragDelayed", 0.1f);
	}

	private void EndDragDelayed()
	{
		MyDraggable.OnEndDrag ();
	}

	/// <summary>
	/// Sets the flag Update uses to slide the container back to x 0, waits for Update to report the
	/// slide finished, then fetches the list again.
	/// </summary>
	private IEnumerator RewindAndDonwload()
	{
		slideDone = false;
		slideAllTheWayToTheBeggining = true;

		yield return new WaitUntil(() =>  slideDone);

		GetFiguritasParaPegar ();

		StopCoroutine ("RewindAndDonwload");
	}

	public void RewindAndGetFiguritasParaPegar()
	{
		RebuildAndDownload ();
	}

	/// <summary>
	/// Puts the container and every holder back at its starting position and sibling order, then
	/// reloads sticker objects for the data already held, deferred through Invoke.
	/// </summary>
	private void Rebuild()
	{
		rebuild = true;

		stickerContainer.anchoredPosition = new Vector2 (0f, originalY);

		for (int i = 0; i < holderCount; i++) {
			stickerHolders[i].transform.SetSiblingIndex(i);
			stickerHolders[i].GetComponent<RectTransform>().anchoredPosition = originalPositions [i];
		}

		Invoke ("CargarStickersObjects", 0f);
	}

	/// <summary>
	/// The same reset as Rebuild, followed by a fresh server request instead of reusing the held
	/// data.
	/// </summary>
	private void RebuildAndDownload()
	{
		rebuild = true;

		stickerContainer.anchoredPosition = new Vector2 (0f, originalY);

		for (int i = 0; i < holderCount; i++) {
			stickerHolders[i].transform.SetSiblingIndex(i);
			stickerHolders[i].GetComponent<RectTransform>().anchoredPosition = originalPositions [i];
		}

		GetFiguritasParaPegar ();
	}

	public void GetFiguritasParaPegar()
	{
		Loader.InstanceLoader ();
		Request.SetHeader ("Content-Type", string.Empty);
		Request.DoOnServer ("api/v1/user/todas_figus_para_pegar", true, CallbackFiguritasParaPegar);
	}

	/// <summary>
	/// Holders and all collected data are cleared first, so a failed request leaves an empty row.
	/// </summary>
	private void CallbackFiguritasParaPegar(WWW www)
	{
		ClearStickerInfo ();
		lastStickerDataIdLoaded = 0;
		currSectionSticker.Clear ();
		stickersData.Clear ();

		if (string.IsNullOrEmpty (www.error)) {
			var jsonNode = JSON.Parse(www.text);
			stickerCount = jsonNode.Count;
			// Recycling is needed only when stickers outnumber holders; otherwise the ScrollRect
			// clamps and AdjustScrollRect lays out a fixed row.
			allowLoop = (stickerCount > holderCount);
			scrollrect.movementType = (allowLoop ? ScrollRect.MovementType.Unrestricted : ScrollRect.MovementType.Clamped);
			stickerWidth = stickerHolders [0].GetComponent<RectTransform> ().rect.width;
			// For width 100, offset 20 and 10 stickers: -(120 * 10 - 120 * 4 - 40) = -680.
			rightLimitVal = -1f * ((stickerWidth + offset) * Mathf.CeilToInt(stickerCount) - ((stickerWidth + offset) * 4f) - offset * 2f); // 4f = CeilInt last Left View Sticker + Margin

			int holderId = 0;
			if(!allowLoop) {
				AdjustScrollRect ();
			}

			for (int i = 0; i < stickerCount; i++) {
				StickerData stickerData = new StickerData ();
				stickerData.id = jsonNode[i]["id"].AsInt;
				stickerData.number = jsonNode[i]["numero"].AsInt;
				stickerData.imagen = jsonNode[i]["image"].Value;
				stickerData.count = jsonNode[i]["count"].AsInt;
				stickerData.favorite = jsonNode[i]["favorite"].AsBool;
				stickerData.seccionId = jsonNode[i]["seccion"].AsInt;
				stickerData.pageId = jsonNode[i]["pagina"].AsInt;
				stickerData.probability = jsonNode [i] ["probability"].AsInt;

				// Dictionary.Add throws on a repeated id, which would stop the loop for the rest
				// of the response.
				stickersData.Add(stickerData.id, stickerData);

				if (organizeStickersBySection) {
					if (stickerData.seccionId == AlbumUI.SectionID) {
						currSectionSticker.Add (stickerData);

						stickersData.Remove (stickerData.id);
					}
				} else {
					// Holders are dealt round-robin: with 5 holders, stickers 0 to 6 go to holders
					// 0, 1, 2, 3, 4, 0, 1.
					stickerHolders [holderId].GetComponent<StickerHolder> ().SetHolderStickerData (i, stickerData);	
					holderId = (holderId == holderCount - 1) ? 0 : holderId+1;
				}

				if (stickerData.id > lastStickerDataIdLoaded) {
					lastStickerDataIdLoaded = stickerData.id;
				}
			}

			currSectionStickerCount = currSectionSticker.Count;

			// The current section's stickers are dealt first, starting at holder 0, then the
			// remaining ones from the dictionary, with indices running on from sCountId.
			if (organizeStickersBySection) {
				int sCountId = 0;
				for (int i = 0; i < currSectionStickerCount; i++) {
					stickerHolders [holderId].GetComponent<StickerHolder> ().SetHolderStickerData (sCountId, currSectionSticker [i]);	
					holderId = (holderId == holderCount - 1) ? 0 : holderId+1;
					sCountId++;
				}

				foreach (var stData in stickersData.Values) {
					stickerHolders [holderId].GetComponent<StickerHolder> ().SetHolderStickerData (sCountId, stData);
					holderId = (holderId == holderCount - 1) ? 0 : holderId + 1;
					sCountId++;
				}
			}
		} else {
			Debug.LogError (www.error);
		}

		Loader.DestroyLoader ();
		Invoke ("CargarStickersObjects", 0f);
	}

	/// <summary>
	/// Creates a CSticker for each dealt sticker, walking the holders in the same round-robin order
	/// the callback used: the current section's stickers first, then the others by ascending id.
	/// </summary>
	private void CargarStickersObjects()
	{
		int holderID = 0;

		if (organizeStickersBySection) {
			for (int i = 0; i < currSectionStickerCount; i++) {
				if (currSectionSticker [i] != null) {
					StickerData sData = stickerHolders [holderID].GetComponent<StickerHolder> ().GetNewHolderStickerData ();
					CSticker sticker = new CSticker (sData, stickerHolders [holderID]);

					holderID = (holderID == holderCount - 1) ? 0 : holderID + 1;
				}
			}
		}

		// Ids are scanned from 0 up to and including the highest id, lastStickerDataIdLoaded.
		for (int i = 0; i <= lastStickerDataIdLoaded; i++) {
			StickerData stickerData;

			if (stickersData.TryGetValue (i, out stickerData)) {
				
				if (organizeStickersBySection && stickerData.seccionId == AlbumUI.SectionID)
					continue;
				
				StickerData sData2 = stickerHolders [holderID].GetComponent<StickerHolder> ().GetNewHolderStickerData ();
				CSticker sticker = new CSticker(sData2, stickerHolders[holderID]);
				holderID = (holderID == holderCount - 1) ? 0 : holderID + 1;
			}
		}

		if (rebuild) {
			Loader.DestroyLoader ();
		}
	}

	private void CheckStickerPos()
	{
		// Recycling reorders siblings, so child 0 is the leftmost holder and the final child the
		// rightmost.
		firstSticker = stickerContainer.transform.GetChild(0).gameObject;
		lastSticker = stickerContainer.transform.GetChild(stickerContainer.childCount - 1).gameObject;
		ScrollUpdate();
	}

	public void ScrollUpdate()
	{
		// Limit... 
		if (stickerContainer.anchoredPosition.x > 0) {
			stickerContainer.anchoredPosition = new Vector2 (0f, stickerContainer.anchoredPosition.y);
		} else if (stickerContainer.anchoredPosition.x < rightLimitVal && applyRightDragLimit) {
			stickerContainer.anchoredPosition = new Vector2 (rightLimitVal, stickerContainer.anchoredPosition.y);
		}

		// At most one holder is recycled per frame, from whichever end has crossed its limit
		// marker.
		if (allowLoop) {
			if (firstSticker.transform.position.x < leftLimit.transform.position.x) {
				BringToEnd(firstSticker.GetComponent<RectTransform>());
			} else if (lastSticker.transform.position.x > rightLimit.transform.position.x) {
				BringToBeggining(lastSticker.GetComponent<RectTransform>());
			}
		}
	}

	/// <summary>
	/// Moves the leftmost holder to just right of the last one, one width plus offset further, and
	/// makes it the last sibling.
	/// </summary>
	private void BringToEnd(RectTransform rect)
	{
		if (applyRightDragLimit) {
			return;
		}

		rect.transform.GetComponent<StickerHolder> ().ModifyHolderID (holderCount);
		rect.anchoredPosition = stickerContainer.transform.GetChild (stickerContainer.childCount - 1).GetComponent<RectTransform> ().anchoredPosition + new Vector2 (rect.rect.width + offset, 0f);
		rect.transform.SetSiblingIndex (stickerContainer.transform.childCount - 1);

		CSticker c;

		// Holders whose resulting holderID reaches stickerCount have no sticker; the holder is
		// hidden and the right clamp switched on, which also stops further calls here.
		if (rect.GetComponent<StickerHolder> ().holderID < stickerCount) {
			c = new CSticker (rect.GetComponent<StickerHolder> ().GetNewHolderStickerData (), rect.gameObject);
			print (rect.GetComponent<StickerHolder> ().holderID);
			rect.GetComponent<StickerHolder> ().ShowHolder (true);

		} else {
			rect.GetComponent<StickerHolder> ().ShowHolder (false);
			applyRightDragLimit = true;
			print ("No More Stickers To Paste...");
		}
	}

	/// <summary>
	/// Moves the rightmost holder to one width plus offset left of the first and makes it the first
	/// sibling. Reaching back this way always lifts the right clamp.
	/// </summary>
	private void BringToBeggining(RectTransform rect)
	{
		applyRightDragLimit = false;

		CSticker c;
		rect.anchoredPosition = stickerContainer.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition - new Vector2 (rect.rect.width + offset, 0f);
		rect.transform.SetSiblingIndex (0);

		StickerHolder holder = rect.GetComponent<StickerHolder> ();
		holder.ModifyHolderID (-holderCount);

		if (!slideAllTheWayToBeggining) {
			c = new CSticker (holder.GetNewHolderStickerData (), rect.transform.gameObject);
		}

		holder.ShowHolder (true);
	}

	/// <summary>
	/// Sizes the container to exactly fit the stickers: width 100, offset 20 and 3 stickers give
	/// 120 * 3 + 20 = 380. Holders sit at 50, 170, 290 and so on, and holders beyond the sticker
	/// count are hidden.
	/// </summary>
	private void AdjustScrollRect()
	{
		float widthStickers = ((stickerWidth + offset) * stickerCount);
		stickerContainer.sizeDelta = new Vector2(widthStickers + offset, stickerContainer.sizeDelta.y);

		print ("stickers: " + stickerCount);

		float posX = 0;

		stickerHolders [0].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (stickerWidth / 2f, stickerHolders [0].GetComponent<RectTransform> ().anchoredPosition.y);

		for (int i = 1; i < holderCount; i++) {
			posX = (stickerHolders [0].GetComponent<RectTransform> ().anchoredPosition.x) + (stickerWidth + offset) * i;
			stickerHolders [i].GetComponent<RectTransform> ().anchoredPosition = new Vector2(posX, stickerHolders[i].GetComponent<RectTransform>().anchoredPosition.y);

		}

		for (int i = stickerCount; i < holderCount; i++) {
			stickerHolders [i].SetActive (false);
		}
	}

	public void SendAlbumInfo(StickerHolder SH)
	{
		// Clicks that arrive while MyDraggable reports a drag are ignored.
		if (MyDraggable.IsDragging) {
			return;
		}

		StickerData SD = SH.GetNewHolderStickerData ();

		// A sticker from the section already open in the Album scene needs no navigation.
		if (SceneManager.GetActiveScene ().name == "Album" && AlbumUI.SectionID == SD.seccionId) {
			return;
		}

		Loader.InstanceLoader ();

		int albumID = 0;
		Request.SetHeader ("Content-Type", string.Empty);
		Request.DoOnServer ("api/v1/seccion/getInfoBySeccion/" + SD.seccionId, true, delegate(WWW www)
		{
			if (string.IsNullOrEmpty (www.error)) {
				string response = www.text;
				// The replacements run on the whole text before JsonUtility maps it onto
				// SeccionInfo; C# field names cannot hold a hyphen, and values with these
				// substrings change too.
				response = response.Replace("-br", "_br");
				response = response.Replace("-es", "_es");
				
				SeccionInfo sectionInfo = JsonUtility.FromJson<SeccionInfo>(response);
				// int.Parse throws if the album value is not a plain integer.
				albumID = int.Parse(sectionInfo.seccion.album);

				// Only navigation within the Album scene stores the shortcut ids, and the section
				// is checked again because it may have changed while the request was pending.
				if (SceneManager.GetActiveScene ().name == "Album") {
					if (AlbumUI.SectionID != SD.seccionId) {
						shortcutStickerID = SD.id;
						shortcutStickerHolderID = SH.holderID;
						StopAllCoroutines ();
						AlbumUI.FindMatchingSeccion (albumID, SD.seccionId);
						SceneManager.LoadScene ("Album");
					}
				} else {
					StopAllCoroutines ();
					AlbumUI.FindMatchingSeccion (albumID, SD.seccionId);
					SceneManager.LoadScene ("Album");
				}
			} else {
				Debug.LogError (www.error);
				Loader.DestroyLoader ();
			}
		});
	}

	public void BeginDrag()
	{
		initPos = Input.mousePosition;
	}

	/// <summary>
	/// Uses screen y from BeginDrag: ending higher shows the bar, and ending at the same height or
	/// lower hides it.
	/// </summary>
	public void EndDrag()
	{
		currentPos = Input.mousePosition;
	
		if (currentPos.y > initPos.y) 
			ShowStickerBar (true);
		else
			ShowStickerBar (false);
	}
}
