using UnityEngine;

public class CollisionButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Logs the other object's name once per contact point, not once per collision.
        foreach (var contact in collision.contacts)
        {
            Debug.Log("Collision con: " + collision.gameObject.name);

        }
    }
}
