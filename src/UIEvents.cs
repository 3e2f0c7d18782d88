/*
 * Turns touches on the random hex piece into either a tap that rotates it or a drag that moves it.
 * A press subscribes a per-frame handler, and once the touch strays more than 15 units the tap is
 * abandoned and the piece follows the finger. On release the piece is either placed through
 * Initial or snapped back to StartPos.
 */
using UnityEngine;

public class UIEvents : MonoBehaviour {

    public static UIEvents Instance;
    public static RandomHex UICtrl;
    public Camera UICamera;
    public static bool bo_Set = true;

    private tk2dUIItem Btn_rh;
    //按住UIRandomHex开始时位置
    private Vector2 TouchPos;
    private bool bo_rotate;
    public static bool bo_move = false;
    

	private void Awake () {
        Instance = this;
	}

    void RandomHexBtnDown(tk2dUIItem bt)
    {
        // Ignores presses while the piece is away from its start position.
        if (UICtrl.transform.position != UICtrl.StartPos)
        {
            return;
        }
        bo_move = false;
        bo_rotate = true;
        tk2dUIManager.Instance.OnInputUpdate += RandomHexBtnUpdate;
        Btn_rh = bt;
        TouchPos = bt.Touch.position;
    }
    void RandomHexBtnUp()
    {
        bo_move = false;
        tk2dUIManager.Instance.OnInputUpdate -= RandomHexBtnUpdate;
        // Placed only when the chosen cells match its hex count and bo_Set allows it.
        if (UICtrl.chooseMap.Count == UICtrl.CurrentNum&&bo_Set)
        {
            UICtrl.Initial();
        }
        else
        {
            UICtrl.transform.position = UICtrl.StartPos;
        }
    }
    public void Cancel()
    {
        tk2dUIManager.Instance.OnInputUpdate -= RandomHexBtnUpdate;
        UICtrl.transform.position = UICtrl.StartPos;
    }
    void RandomHexBtnClick()
    {
        // Rotates only for a tap, with more than one hex and no tween running.
        if (bo_rotate&&UICtrl.CurrentNum>1&&iTween.Count(UICtrl.gameObject)==0)
        {
            UICtrl.Rotation();
        }
    }
    void RandomHexBtnClick2() {
        UICtrl.Rotation();
    }
    void RandomHexBtnUpdate() {

        if ((Btn_rh.Touch.position - TouchPos).magnitude > 15||!bo_rotate)
        {
            bo_rotate = false;
            bo_move = true;
            Vector3 v = UICamera.ScreenToWorldPoint(Btn_rh.Touch.position);
            // Each frame moves 20·deltaTime of the gap toward a point 1.5 units above the touch,
            // for example one third at 60 fps.
            UICtrl.transform.Translate((new Vector3(v.x-UICtrl.transform.position.x,v.y+1.5f-UICtrl.transform.position.y,0)) 
                * 20 * Time.deltaTime, Space.World);
            DateSetting.SetPositionZ(UICtrl.transform, -1);
        }
    }
    

}
