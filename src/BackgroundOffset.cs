using UnityEngine;

public class BackgroundOffset : MonoBehaviour

{
    public RectTransform moverect;
    public float factor;
    public Vector2 Offset;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // For example, position (200, 0) with factor 100 gives texture offset (2, 0).
        Offset = moverect.anchoredPosition / factor;

        GetComponent<MeshRenderer>().material.mainTextureOffset = Offset;
    }
}
