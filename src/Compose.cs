/*
 * Shows a merge effect. Set spawns an AddScore popup at this object's position and scale, then
 * turns the sprite toward target and moves it to just short of it. The object destroys itself
 * after 0.3 s, or 0.5 s for skin 2.
 */
using UnityEngine;

public class Compose : MonoBehaviour
{
    private tk2dSprite tk2dsp;
    public bool bo_Opponent;
    private float lifetime = 0.3f;
    public void Set(Vector3 target, int num,int combo)
    {
        GameObject Temp = Instantiate(Resources.Load("AddScore"), transform.position, Quaternion.identity) as GameObject;
        Temp.transform.localScale = transform.localScale;
        Temp.GetComponent<AddScore>().SetNum(num,combo,bo_Opponent);

        transform.SetPositionZ(-0.1f);
        target.z = -0.1f;
        tk2dsp = GetComponent<tk2dSprite>();
        if (GameManager.SkinID == 2)
        {
            transform.localScale = Vector3.one;
            GetComponent<tk2dSpriteAnimator>().Play();
            lifetime = 0.5f;
        }
        else
        {
            tk2dsp.SetSprite(GameManager.Instance.GetSkin(), num + "c");
            lifetime = 0.3f;
        }
        transform.SetEulerAnglesZ(MyFunction.Angle360(target - transform.position) + 180f);
        // The stop point is 0.5 times scale.x before target; skin 2 has already reset the scale to
        // 1, so it stops 0.5 short.
        iTween.MoveTo(gameObject, iTween.Hash("position", target - (target - transform.position).normalized * 0.5f * transform.localScale.x, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
        Destroy(gameObject, lifetime);
    }
}
