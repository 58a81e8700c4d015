using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short-lived UI particle. On Start it picks one of three textures at random, schedules its own
/// destruction after destroyTimer seconds and starts fading. Each frame it moves vertically and
/// spins.
/// </summary>
public class MyParticle : MonoBehaviour
{

    private RectTransform myTranform;
    private RawImage myImage;

    public float destroyTimer;


    public float downOffset;
    public float rotationBoost;
    private float rotationOffset;


    private float alphaValue = 1.0f;
    // Use this for initialization
    void Start()
    {
        myTranform = GetComponent<RectTransform>();
        myImage = GetComponent<RawImage>();

        PickImage();



        // Invoke calls the method by its string name, so renaming DestroyOverTime would stop it
        // from being called without any compile error.
        Invoke("DestroyOverTime", destroyTimer);

        myTranform.localScale = Vector3.one;

        // The first call runs at time 0, so alpha drops to 0.9 at once. It reaches 0 on the tenth
        // call, about 0.9 s after Start.
        InvokeRepeating("LowAlpha", 0f, 0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        MoveDown();
        Roll();
    }




    void LowAlpha()
    {
        alphaValue -= 0.1f;
        Color tempColor = myImage.color;
        tempColor.a = alphaValue;
        myImage.color = tempColor;
    }


    void PickImage()
    {


            // The integer overload of Random.Range excludes its maximum, so the result is 0, 1 or
            // 2.
            int myRandomId = Random.Range(0, 3);
            string path = "estrella";


            switch (myRandomId)
            {
                case 0:
                    path = "estrella";
                    break;
                case 1:
                    path = "estrellavioleta";
                    break;
                case 2:
                    path = "Rueda";
                    break;
                default:
                    path = "estrella";
                    break;
            }

            // Loads the texture by name from a Resources folder. The as cast gives null if nothing
            // of type Texture2D is found.
            myImage.texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
        




    }


    void Roll()
    {
        // rotationOffset grows by one each frame, so the z term grows by rotationBoost per frame
        // and the spin speed depends on frame rate.
        rotationOffset++;
        myTranform.rotation = Quaternion.Euler(new Vector3(myTranform.rotation.x, myTranform.rotation.y, myTranform.rotation.z + (rotationOffset) * rotationBoost));
    }


    void MoveDown()
    {
        // Adds downOffset per second, scaled by deltaTime. A negative downOffset moves the
        // particle down and a positive one moves it up.
        myTranform.anchoredPosition = new Vector2(myTranform.anchoredPosition.x, myTranform.anchoredPosition.y + downOffset * Time.deltaTime);
    }
    void DestroyOverTime()
    {
        Destroy(gameObject);
    }
}
