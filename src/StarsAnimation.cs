/*
 * Collects its children into the stars list, then after 1.5 seconds disables its own Animator and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarsAnimation : MonoBehaviour
{
    public List<GameObject> stars;
    // Use this for initialization
    void Start()
    {
        int count = this.transform.childCount;
        for(int i =0; i < count; i ++)
        {
            stars.Add(this.transform.GetChild(i).gameObject);
        }

        Invoke("DestroyThis", 1.5f);
    }

    void DestroyThis()
    {
        // The first child's parent is this object, so at least one child must exist.
        stars[0].transform.parent.GetComponent<Animator>().enabled = false;
        Destroy(gameObject);
    }
}
