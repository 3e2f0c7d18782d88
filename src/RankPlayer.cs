/*
 * Draws one row of a ranking list: Set fills in rank, gender icon, name and score, and places the
 * row by its rank. The row destroys itself when GameEventManager raises ClearAll.
 */
using UnityEngine;
using DedicatedData;
using ConfigXml;
using NGUISetting;
using UI = UnityEngine.UI;
public class RankPlayer : MonoBehaviour {
    public tk2dSprite gender;
    public UI.Image headim;
    public TextMesh rank;
    public TextMesh name;
    public TextMesh score;

    void OnEnable()
    {
        GameEventManager.ClearAll += ClearAll;
    }
    void OnDisable()
    {
        GameEventManager.ClearAll -= ClearAll;
    }
    void ClearAll()
    {
        Destroy(gameObject);
    }
    public void Set(int _rank, int _genderID, string _name, int _score)
    {
        rank.text = _rank.ToString();
        // Gender id 0 uses sprite 6 and id 1 uses sprite 7.
        gender.spriteId =  6 + _genderID;
        name.text = _name;
        score.text = _score.ToString();
        transform.localScale = Vector3.one;
        // Rank 1 sits at StartHeight, and each later rank is offset by one more ClearanceHeight;
        // for example rank 3 is two steps below.
        transform.localPosition = new Vector3(0, RankCtrl.StartHeight + (_rank-1) * RankCtrl.ClearanceHeight, 0);
    }
    public void SetHeadIm(Sprite _headim)
    {
        // The sprite is only applied while the row is active.
        if(gameObject.activeSelf)
        {
            headim.overrideSprite = _headim;
        }
    }
}
