/*
 * Pops its object in from zero scale with a 0.3 s ease-out-back when enabled. Init fades ExPos to
 * fully opaque in 0.1 s, and Explode spawns a copy of Ex at ExPos, parents it there at local z
 * -0.15 and fades ExPos out over 0.5 s.
 */
using UnityEngine;

public class StarExplain : MonoBehaviour
{
    public GameObject Ex;
    public Transform ExPos;

    void OnEnable()
    {
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
    }

    private void Init()
    {
        iTween.FadeTo(ExPos.gameObject, 1, 0.1f);
    }

    private void Explode()
    {
        GameObject ins = Instantiate(Ex, ExPos.position, Quaternion.identity) as GameObject;
        ins.transform.parent = ExPos;
        DateSetting.SetLocalPositionZ(ins.transform, -0.15f);
        iTween.FadeTo(ExPos.gameObject, 0, 0.5f);
    }
}
