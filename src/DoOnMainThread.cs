using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queue of actions to be run on Unity's main thread.
/// </summary>
public class DoOnMainThread : MonoBehaviour {
	public static readonly Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action> ();

	public static void Actualizar() {
		// Drains until empty, so actions queued while draining also run in this call. Whoever
		// enqueues or dequeues holds the queue's lock, as other threads fill it.
		while (ExecuteOnMainThread.Count > 0) {
			System.Action accion;
			lock (ExecuteOnMainThread)
				accion = ExecuteOnMainThread.Dequeue ();
			if(accion != null){
				accion ();
			}
		}
	}
}
