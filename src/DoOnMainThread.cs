using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queue of actions to be run on Unity's main thread.
/// </summary>
public class DoOnMainThread : MonoBehaviour {
	public static readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action> ();

	public static void Actualizar() {
		// Drains until empty, so actions queued while draining also run in this call. The queue
		// itself has no locking.
		while (ExecuteOnMainThread.Count > 0) {
			System.Action accion = ExecuteOnMainThread.Dequeue ();
			if(accion != null){
				accion ();
			}
		}
	}
}
