/*
 * Forces a full garbage collection once every 30 rendered frames.
 */
using UnityEngine;

public class AllocatedMemoryCleaner : MonoBehaviour {

	void Update ()
    {
        if(Time.frameCount % 30 == 0)
        {
            System.GC.Collect();
        }
	}
}
