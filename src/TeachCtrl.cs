/*
 * Runs a step-by-step tutorial overlay. A static Stage counter picks which board cells are
 * enabled, where an animated finger pointer travels, and which hint buttons and text are shown.
 * When CheckTeach is raised, the pointer target for the current stage is computed, the looping
 * coroutine named "s" plus the stage number is started, and that stage's cells in MapArray are
 * switched on. Each loop replays its motion and restarts itself only while Stage still equals its
 * own number, so changing Stage ends it after the current pass. Past stage 6, gold or a tip is
 * handled and the overlay deactivates itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class TeachCtrl : MonoBehaviour {

    public SpriteRenderer Finger;
    public SpriteRenderer click;
    public TextMesh t;
    public GameObject Btn_back;
    public GameObject Btn_Rubbish;
    public GameObject BtnHex1;
    public GameObject BtnHex2;

    /// <summary>
    /// Set in Start, which Unity runs after the first OnEnable, so it is still unset while that
    /// first OnEnable runs.
    /// </summary>
    public static TeachCtrl instance;
    /// <summary>
    /// Static, so the step survives deactivation of this object; 0–5 select coroutines s0–s5, 6
    /// shows the final hint, and anything higher ends the tutorial.
    /// </summary>
    public static int Stage=0;

    /// <summary>
    /// Added to a cell position so the finger sprite, rather than its pivot, lands on the cell.
    /// </summary>
    private Vector3 offset = new Vector3(0.42f, -0.48f, 0);
    private Vector3 targetPos;
    /// <summary>
    /// While true, Update no longer re-enables the pointer; set by Close and cleared only by Open.
    /// </summary>
    public bool bo_Close=false;

    void Start() {
        instance = this;
    }

    void OnEnable() {
        // Subscribed here and removed in OnDisable, so repeated activation never
        // double-subscribes.
        GameEventManager.ClearAll += ClearAll;
        GameEventManager.CheckTeach += CheckTeach;
        // The intro animation plays only when the title scene is in the scene list; otherwise the
        // tutorial buttons start hidden.
        if (GameManager.SceneList.Contains(GameManager.SceneName.Title)) {
            StartCoroutine(EnterClassic());
        } else {
            Btn_back.SetActive(false);    
            Btn_Rubbish.SetActive(false);
            BtnHex1.SetActive(false);
            BtnHex2.SetActive(false);
        }
    }
    void OnDisable() {
        GameEventManager.ClearAll -= ClearAll;
        GameEventManager.CheckTeach -= CheckTeach;
    }
    void Update() {
        // Hides the pointer and click effect on every frame the primary mouse button is held, and
        // shows them again on release.
        if (!bo_Close) {
            if (Input.GetMouseButton(0)) {
                Finger.enabled = false;
                click.enabled=false;
            } else {
                Finger.enabled = true;
                click.enabled=true;
            }
        } 
    }

    void FingerClick1() {
        click.transform.localPosition = new Vector3(1.36f, -0.51f, 0);
        click.animation.Play();
    }
    void FingerClick2() {
        click.transform.localPosition = new Vector3(1.36f, -0.51f, 0);
        click.animation.Play();
    }

    IEnumerator EnterClassic()
    {
        // Teach1 starts 0.5 s after Teach0, which is 0.6 s after the object is enabled.
        yield return new WaitForSeconds(0.1f);
        animation.Play("Teach0");
        yield return new WaitForSeconds(0.5f);
        animation.Play("Teach1");
    }

    void CheckTeach() {
        // Stages 0–5 compute the target, cancel any tween still moving the finger, and start the
        // loop by name, so the coroutines must keep the names s0 to s5.
        if (TeachCtrl.Stage < 6) {
            SetTargetPos();
            iTween.Stop(Finger.gameObject);
            string run = "s" + TeachCtrl.Stage;
            StartCoroutine(run);
        } else if (TeachCtrl.Stage == 6) {
            t.text = "发光的六边形为合成点";
            BtnHex1.SetActive(true);
            Finger.gameObject.SetActive(false);
            click.gameObject.SetActive(false);

        }else{
            //扣游客的金币
            if(LORVOTEC.IsGuest()&&GameManager.isConnect){
                // Sent with -100 only for guests while connected; on status "0" the local coin
                // count is replaced by the server's value and a tip is shown.
                HTTPServer.RequestUseGold(-100,delegate(DataArgs da) {
                    if(da.Data["status"].ToString()=="0"){
                        GameManager.CoinNum=da.dataPlayer.gold;
                        GameManager.Instance.Tips.SetText((int)TipName.新手教程获得金币, 0);
                    }
                });
                
            }else{
                GameManager.Instance.Tips.SetText((int)TipName.请与对手友好游戏, 0);
            }     


            t.text=string.Empty;

            // Restores the classic rubbish-bin allowance before normal play resumes.
            GameManager.RubbishNum = ConfigXml.DataManager.ClassicRubbishNumMax;

            Btn_back.SetActive(true);
            GameManager.isNew = false;
            // Deactivating the GameObject also stops every coroutine running on it, which ends any
            // pointer loop.
            gameObject.SetActive(false);
        }
        // Runs after the branch above, so a stage still unlocks its cells even when the object was
        // just deactivated; stages 4 and 6 unlock nothing new, and stage 5 also re-hides two cells
        // used earlier.
        switch (TeachCtrl.Stage) {
            case 0:
                GameManager.MapArray[3][3].collider.enabled=true;
                GameManager.MapArray[3][3].tk2dsp.renderer.enabled = true;
                break;
            case 1:
                GameManager.MapArray[3][4].collider.enabled=true;
                GameManager.MapArray[3][4].tk2dsp.renderer.enabled = true;
                break;
            case 2:
                GameManager.MapArray[4][3].collider.enabled=true;
                GameManager.MapArray[4][3].tk2dsp.renderer.enabled = true;
                break;
            case 3:
                GameManager.MapArray[3][2].collider.enabled=true;
                GameManager.MapArray[3][2].tk2dsp.renderer.enabled = true;
                GameManager.MapArray[4][2].collider.enabled=true;
                GameManager.MapArray[4][2].tk2dsp.renderer.enabled = true;
                break;
            case 5:
                GameManager.MapArray[2][1].collider.enabled=true;
                GameManager.MapArray[2][1].tk2dsp.renderer.enabled = true;
                GameManager.MapArray[2][2].collider.enabled=true;
                GameManager.MapArray[2][2].tk2dsp.renderer.enabled = true;
                GameManager.MapArray[3][1].collider.enabled=true;
                GameManager.MapArray[3][1].tk2dsp.renderer.enabled = true;
                GameManager.MapArray[4][1].collider.enabled=true;
                GameManager.MapArray[4][1].tk2dsp.renderer.enabled = true;
                GameManager.MapArray[3][4].collider.enabled=false;
                GameManager.MapArray[3][4].tk2dsp.renderer.enabled = false;
                GameManager.MapArray[4][3].collider.enabled=false;
                GameManager.MapArray[4][3].tk2dsp.renderer.enabled = false;
                break;
            case 7:
                // Stage 7 frees every cell whose Num is 0, scanning Length*2-1 rows with each
                // row's own length; for example, Length 4 gives 7 rows.
                for(int i=0;i<(GameManager.Length*2-1);i++)
                {
                    for(int j=0;j<GameManager.MapArray[i].Length;j++)
                    {
                        if (GameManager.MapArray[i][j].Num == 0) {
                            GameManager.MapArray[i][j].collider.enabled=true;
                            GameManager.MapArray[i][j].tk2dsp.renderer.enabled = true;
                        }
                    }
                }
                break;
        }
              
    }
   

    /// <summary>
    /// Only stages 0–5 set targetPos; z is copied from the finger so the tween keeps it in its own
    /// depth plane.
    /// </summary>
    void SetTargetPos() {
        switch (TeachCtrl.Stage) {
            case 0:
                targetPos = offset + GameManager.MapArray[3][3].Pos;
                targetPos.z = Finger.transform.position.z;
                break;
            case 1:
                targetPos = offset + GameManager.MapArray[3][4].Pos;
                targetPos.z = Finger.transform.position.z;
                break;
            case 2:
                targetPos = offset + GameManager.MapArray[4][3].Pos;
                targetPos.z = Finger.transform.position.z;
                break;
            case 3:
                targetPos = new Vector3(0.45f, -3.54f, -0.1f);
                targetPos.z = Finger.transform.position.z;
                break;
            case 4:
                // Midpoint of the two cells unlocked at stage 3: cells at (1,0,0) and (1,2,0) give
                // (1,1,0), plus offset gives (1.42,0.52,0) before z is replaced.
                targetPos = offset + (GameManager.MapArray[3][2].Pos + GameManager.MapArray[4][2].Pos) * 0.5f;
                targetPos.z = Finger.transform.position.z;
                break;
            case 5:
                targetPos = new Vector3(2.73f, -2.2f, -0.1f);
                targetPos.z = Finger.transform.position.z;
                break;
        }
    }

    IEnumerator s0() {
        // Yielding an int waits one frame before the first pass.
        yield return 2;
        BtnHex1.SetActive(true);
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        // The 1.5 s tween is followed by a 1.6 s wait, so each pass finishes before the finger
        // jumps back to its start.
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (TeachCtrl.Stage==0) {
            StartCoroutine(s0());
        }
    }
    IEnumerator s1() {
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (TeachCtrl.Stage == 1) {
            StartCoroutine(s1());
        }
    }
    IEnumerator s2() {
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (TeachCtrl.Stage == 2) {
            StartCoroutine(s2());
        }
    }
    /// <summary>
    /// The finger heads toward the target for 0.6 s and the click effect fires 0.2 s in; if the
    /// stage is unchanged, the finger is pulled back over 0.3 s, giving a 0.7 s cycle.
    /// </summary>
    IEnumerator s3() {
        t.text = "点击可旋转位置";
        BtnHex1.SetActive(false);
        BtnHex2.SetActive(true);
        Finger.transform.localPosition = new Vector3(1f, -3.95f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 0.6f);
        yield return new WaitForSeconds(0.2f);
        click.transform.localPosition = new Vector3(0, -3, 0);
        click.animation.Play();
        yield return new WaitForSeconds(0.1f);
        if (TeachCtrl.Stage == 3) {
            iTween.Stop(Finger.gameObject);
            iTween.MoveTo(Finger.gameObject, new Vector3(1f, -3.95f, Finger.transform.position.z), 0.3f);
        }
        yield return new WaitForSeconds(0.4f);
        if (TeachCtrl.Stage == 3) {
            StartCoroutine(s3());  
        }
    }
    IEnumerator s4() {
        t.text = string.Empty;
        BtnHex1.SetActive(true);
        BtnHex2.SetActive(false);
        Finger.transform.localPosition = new Vector3(0.45f, -3.54f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 1.5f);
        yield return new WaitForSeconds(1.6f);
        if (TeachCtrl.Stage == 4) {
            StartCoroutine(s4());
        }
    }
    IEnumerator s5() {
        t.text = "点击使用垃圾桶";
        // Re-enables the pointer in case Close hid it earlier.
        Open();
        BtnHex1.SetActive(false);
        Btn_Rubbish.SetActive(true);
        Finger.transform.localPosition = new Vector3(3.17f, -2.51f, -0.1f);
        iTween.MoveTo(Finger.gameObject, targetPos, 0.6f);
        yield return new WaitForSeconds(0.2f);
        click.transform.localPosition = new Vector3(2.3f, -1.75f, 0);
        click.animation.Play();
        yield return new WaitForSeconds(0.1f);
        // Unlike in s3, the pull-back runs even if Stage has changed; only the restart checks it.
        iTween.Stop(Finger.gameObject);
        iTween.MoveTo(Finger.gameObject, new Vector3(3.17f, -2.51f, Finger.transform.position.z), 0.3f);
        yield return new WaitForSeconds(0.4f);
        if (TeachCtrl.Stage == 5) {
            StartCoroutine(s5());           
        }
    }


    /// <summary>
    /// Hides the pointer and click effect and stops Update from showing them again until Open is
    /// called.
    /// </summary>
    public void Close() {
        bo_Close = true;
        Finger.enabled=false;
        click.enabled=false;
    }

    void Open() {
        // Acts only when closed, so repeated calls have no further effect.
        if (bo_Close) {
            bo_Close = false;
            Finger.enabled = true;
            click.enabled=true;
        }
    }



    /// <summary>
    /// Bound to the ClearAll event; hides the overlay and thereby stops its coroutines.
    /// </summary>
    void ClearAll()
    {
        gameObject.SetActive(false);   
    }
}
