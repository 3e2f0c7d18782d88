/*
 * A Unity component that starts and ends two analytics sessions with its own lifetime. It relays
 * video-ad, banner and share requests to MySocial and handles string results for video, banner and
 * ad loading in its instance methods.
 */
using System;
using UnityEngine;
using System.IO;
 
public class LORVOTEC_Android : MonoBehaviour {

	public static Action finishVideoCallBack=null;

	public static bool showBanner;

	public static bool isVideoavaiable;

	void Awake(){
		
	}

	void Start () {
		Umeng.Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_APPKEY","Tencent");
		TalkingDataGA.OnStart("YOUR_TALKINGDATA_APPID","Tencent1.5.2");
}

	void OnDestroy(){
		TalkingDataGA.OnEnd();
	}

	public void FinishVideoCallBack(string state){
		// Only playsuccess runs the reward; then a new video ad is requested, and availability
		// stays false until ReceiveVideo gets videoloaded.
		if (state.Equals ("playsuccess")) {
			if (finishVideoCallBack != null) {
				finishVideoCallBack (); //视频结束回调 用来发奖
			}
			Umeng.Analytics.Event ("CompletedPlayVIDEO");
			MySocial.loadInterstitial (); //重设下一个视频广告
    	}
	}

	public static void PlayVideo(Action todo){
		// The callback stays stored until the next PlayVideo replaces it.
		finishVideoCallBack = todo;
		MySocial.ShowInterstitial ();
		isVideoavaiable = false;
	}

	public static void Share(string text,string url,Action cb) {				
		MySocial.Share ("六角拼拼", text, ShareCtrl.filename, url, cb);
    }

// 用户头像分享
	public static void Share3(string title,string text,Texture2D icon,string url,Action cb) {			
		// The PNG is written only the first time; later calls share whatever icon.png is already
		// there.
		if (!File.Exists (Application.persistentDataPath + "/icon.png")) {
			byte[] bytes = icon.EncodeToPNG ();
			File.WriteAllBytes (Application.persistentDataPath + "/icon.png",bytes);
		}
		
		MySocial.Share3 (title, text, Application.persistentDataPath + "/icon.png", url, cb);
	}

	public static void PlayBanner(bool show){
		showBanner = show;
		MySocial.ShowBanner (show);
	}

	public void ReceiveBanner(string state){
		if (state.Equals ("bannerloaded")) {
			Debug.Log ("bannerjiajiahao");
			// This re-applies the last requested show or hide once a banner finishes loading.
			PlayBanner (showBanner);
    	}
	}

	public void ReceiveVideo(string state){
		if (state.Equals ("videoloaded")) {
			isVideoavaiable = true;
    	}

		if(state.Equals("videofail")){
			Debug.Log ("load fail go to reload");
			MySocial.loadInterstitial ();
		}
	}

	public static bool IsVideoAvaiable(){
		return isVideoavaiable;
	}

}
