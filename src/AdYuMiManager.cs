/*
 * Turns calls to its three public methods into the matching static events, which
 * AdYuMiEventListener or any other subscriber can handle.
 */
using UnityEngine;
using System;

public class AdYuMiManager : MonoBehaviour
{
	public static event Action viewControllerForPresentingVideoModalViewEvent;
	public static event Action didCompleteVideoEvent;
	public static event Action rewardsVideoEvent;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void Awake(){
		// Renames the GameObject to the class name, AdYuMiManager, so it has a fixed name whatever
		// it was created as.
		this.gameObject.name = this.GetType().ToString();
	}

	public void viewControllerForPresentingVideoModalView(){
		// Invoking an event with no subscribers would throw, hence the null check in each method.
		if (viewControllerForPresentingVideoModalViewEvent != null) {
			viewControllerForPresentingVideoModalViewEvent ();
		}
	}
	
	public void didCompleteVideo(){
		if (didCompleteVideoEvent != null) {
			didCompleteVideoEvent ();
		}
	}
	
	public void rewardsVideo(){
		if (rewardsVideoEvent != null) {
			rewardsVideoEvent ();
		}
	}


}
