/*
 * Handles egg events from GameEventManager.Eggs, acting only when the event id matches ID: the
 * blue egg spins through an iTween value tween while UIEvents.bo_Set is false, and the other eggs
 * play their ParticleSystem.
 */
using System;
using UnityEngine;

public class GameEggs:MonoBehaviour
{
    public int ID;


    void OnEnable()
    {
        GameEventManager.Eggs += Eggs;//注册   
    }
    void OnDisable()
    {
        GameEventManager.Eggs -= Eggs;//反注册
        // Disabling mid-spin skips RatationComplete, so the rotation and bo_Set are restored here.
        switch (ID)
        {
            case (int)EggsEnum.Eggblue:
                iTween.Stop(gameObject);
                DateSetting.SetEulerAnglesZ(this.transform, 0);
                UIEvents.bo_Set = true;
                break;
        }
    }

    private void Eggs(int id)
    {
        if (id == ID)
        {
            switch (ID)
            {
                case (int)EggsEnum.Eggblue:
                    // Repeated events during a spin are ignored.
                    if (iTween.Count(this.gameObject) == 0)
                    {
                        UIEvents.bo_Set = false;
                        // Tweens 0 to -720, two full turns over 2.5 seconds, passing each value to
                        // RatationSelf.
                        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", -720, "time", 2.5f, "onupdate", "RatationSelf", "oncomplete", "RatationComplete", "easetype", iTween.EaseType.easeOutBounce));
                    }
                    break;
                case (int)EggsEnum.EggEXP:
                    this.GetComponent<ParticleSystem>().Play();
                    break;
                case (int)EggsEnum.EggLight:
                    ParticleSystem particle = this.GetComponent<ParticleSystem>();
                    // Unlike EggEXP and EggSparkles, this doesn't restart an effect that is
                    // already playing.
                    if (!particle.isPlaying)
                    {
                        particle.Play();
                    }
					break;
				case (int)EggsEnum.EggSparkles:
					this.GetComponent<ParticleSystem>().Play();

					break;
            }
        }
    }
    void RatationSelf(float value)//旋转动画
    {
        DateSetting.SetEulerAnglesZ(this.transform, value);
    }

    void RatationComplete()//反转完成
    {
        DateSetting.SetEulerAnglesZ(this.transform, 0);
        UIEvents.bo_Set = true;
    }
}
