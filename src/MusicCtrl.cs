using UnityEngine;

/// <summary>
/// Sounds. Effects by id in Clips: 0 lose, 1.. combo, 7 rotate, 8 place, 9 button, 10 hit, 11 win
/// (ids past the end play the last clip). Play(id, true) sounds over what plays (one shot);
/// Play(id, false) replaces the effect that is playing. BGMs: 0 Classic, 1 Battle.
/// </summary>
public class MusicCtrl : MonoBehaviour
{
	public static MusicCtrl Instance;
	public AudioSource Effect;
	public AudioSource BGM;
	public AudioClip[] Clips;
	public AudioClip[] BGMs;
	public AudioClip Explode;

	void Awake()
	{
		Instance = this;
	}

	public void Play(int id, bool oneShot = true)
	{
		AudioClip c = Clips[Mathf.Clamp(id, 0, Clips.Length - 1)];
		if (oneShot)
		{
			Effect.PlayOneShot(c);
		}
		else
		{
			Effect.clip = c;
			Effect.Play();
		}
	}

	public void PlayBGM(int id)
	{
		BGM.clip = BGMs[id];
		BGM.Play();
	}

	public void StopBGM()
	{
		BGM.Stop();
	}

	public void PlayExplode()
	{
		Effect.PlayOneShot(Explode);
	}
}

/// <summary>
/// Named MusicCtrl.Play ids.
/// </summary>
public static class Music_Type
{
	public const int Btn_Down = 9;
}
