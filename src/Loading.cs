/*
 * Loading spinner that appears only after 0.1 s. Once the delay passes, it rotates the image in
 * 30° steps, ten steps a second: Time.time 0.73 gives step 7, or −210°.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	public GameObject Loadim;
	public SpriteRenderer Cover;
    float t;

	void OnEnable () {
		Cover.enabled = false;
		Loadim.SetActive(false);
        t = 0f;
	}

	void OnDisable () {
		Cover.enabled = false;
		Loadim.SetActive(false);
        t = 0f;
	}

	void Update () {
        // Enable and disable both reset the timer and hide the visuals, so brief loads never show
        // the spinner.
        if (t < 0.1f) {
            t += Time.deltaTime;
        }
        else {
            if (!Loadim.activeSelf) {
                Loadim.SetActive(true);
            }
            if (!Cover.enabled) {
       	        Cover.enabled = true;
            }

		    DateSetting.SetLocalEulerAnglesZ(Loadim.transform, Mathf.Repeat((int)(Time.time * 10) , 12) * -30);
        }
	}
}
