/*
 * Logs a line whenever one of the three static video events on AdYuMiManager fires, and listens
 * only while this component is enabled.
 */
using UnityEngine;


public class AdYuMiEventListener : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so the static events never keep handlers
	/// of a disabled or destroyed listener.
	/// </summary>
	void OnEnable(){
		AdYuMiManager.viewControllerForPresentingVideoModalViewEvent += viewControllerForPresentingVideoModalViewEvent;
		AdYuMiManager.didCompleteVideoEvent += didCompleteVideoEvent;
		AdYuMiManager.rewardsVideoEvent += rewardsVideoEvent;
	}
	
	void OnDisable(){
		AdYuMiManager.viewControllerForPresentingVideoModalViewEvent -= viewControllerForPresentingVideoModalViewEvent;
		AdYuMiManager.didCompleteVideoEvent -= didCompleteVideoEvent;
		AdYuMiManager.rewardsVideoEvent -= rewardsVideoEvent;
	}


	void viewControllerForPresentingVideoModalViewEvent(){
		UnityEngine.Debug.Log("video, ViewControllerPresentingView");
	}
	
	void didCompleteVideoEvent(){
		UnityEngine.Debug.Log("video, shutDown");
	}
	
	void rewardsVideoEvent(){
		UnityEngine.Debug.Log("video, reward");
	}
}
