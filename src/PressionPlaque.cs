/*
 * Fires mEvent whenever a collider whose object is tagged Player enters this trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressionPlaque : MonoBehaviour {


	public UnityEvent mEvent;

	void OnTriggerEnter2D(Collider2D collision) 
	{
		if(collision.gameObject.tag == "Player")
		{
			mEvent.Invoke();
		}
	}
	
	
}
