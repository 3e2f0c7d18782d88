/*
 * Drives a computer opponent's turn in battle mode. Action asks GetBestTarget for a board cell,
 * waits a random think time, then RhSetTo rotates the piece if needed and tweens it onto the cell,
 * and RhSet either commits it or restarts the move. When no cell is chosen, Action calls RhChange
 * to change the piece style and runs itself again; it only reschedules itself in that case.
 * GetBestTarget, CheckOpBest and GetRandomTarget share the target lists, HexID and the bm0/bm1
 * picks as fields, and BPLevel, fixed in Init, sets how often each random branch fires. Init binds
 * Battlerh, which the targeting and movement methods read.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class BattlePlayer : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; if several instances wake, the last one wins.
    /// </summary>
    public static BattlePlayer Instance;
    
    public RandomHex Battlerh;
    /// <summary>
    /// Difficulty from Init, 1 to 3. The rolls Range(0,3) &gt;= BPLevel and Range(1,3) &gt;=
    /// BPLevel never pass at 3.
    /// </summary>
    private int BPLevel;
    private int n0, n1;
    /// <summary>
    /// Which hex of the piece, 0 or 1, is to land on Target. GetBestTarget sets it, and
    /// GetRandomTarget sets it at random. The CheckOpBest single-cell returns and the Bad-list
    /// returns leave it unchanged.
    /// </summary>
    private int HexID;
    private Map bm0, bm1;
    /// <summary>
    /// Cell chosen by the last GetBestTarget. The delayed and retried RhSetTo calls read this
    /// field, not their arguments.
    /// </summary>
    private Map Target;
    private Vector3 offset;
    private bool bo_isRotation;
    private Vector3 moveTarget;
    /// <summary>
    /// Count of style changes, seeded 0 to 3 in Init and raised by RhChange. The two explicit null
    /// returns in GetBestTarget need it below 4 + BPLevel. For example, a seed of 1 at BPLevel 2
    /// allows five more changes.
    /// </summary>
    private int UseRubbishNum;

    //想要目标
    public List<Map> target0 = new List<Map>();
    public List<Map> target1 = new List<Map>();
    //不想要的目标（对方要的）
    public List<Map> target0Bad = new List<Map>();
    public List<Map> target1Bad = new List<Map>();
    //本来不想要的目标（自己能用的）
    List<Map> EmptyMap = new List<Map>();
    List<Map> EmptyMap2 = new List<Map>();
    //没有的时候的对方目标
    public List<Map> Optarget0 = new List<Map>();
    public List<Map> Optarget1 = new List<Map>();
    public List<Map> Optarget0Bad = new List<Map>();
    public List<Map> Optarget1Bad = new List<Map>();

    /// <summary>
    /// Tween speed for RhMoveTo, which iTween reads as units per second.
    /// </summary>
    public float SetSpeed
    {
        get { return 5f; }
    }
    public float ThinkTime
    {
        // A fresh 0 to 2 second delay on every read.
        get { return UnityEngine.Random.Range(0f, 2f); }
    }

    void Awake() {
        Instance = this;
    }

    public void Init()
    {
        // PKRank up to 200 gives level 3; up to 2000 gives 2 or 3; above that gives 1 or 2.
        // Integer Range excludes its upper bound.
        if (GameManager.PKRank <= 200)
        {
            BPLevel = 3;
        }
        else if (GameManager.PKRank <= 2000)
        {
            BPLevel = UnityEngine.Random.Range(2, 4);
        }
        else
        {
            BPLevel = UnityEngine.Random.Range(1, 3);
        }
        // 0 to 3, so the number of style changes allowed before the cap in GetBestTarget differs
        // per Init.
        UseRubbishNum = UnityEngine.Random.Range(0, 4);

        Battlerh = BattleCtrl.Instance.rh2;
        Battlerh.transform.SetPositionZ(0f);
        Battlerh.gameObject.SetActive(true);
    }

    public void Action()
    {
        Target = GetBestTarget();
        if (Target != null)
        {
            // The lambda reads Target and HexID when it fires after ThinkTime, not when it is
            // scheduled.
            StartCoroutine(MyFunction.DelayDo(() => RhSetTo(Target, HexID, SetSpeed), ThinkTime));
        }
        else
        {
            // No cell: after 0.5 to 1.5 s change the piece style, then after another 0.5 to 1.5 s
            // run Action again. This repeats until GetBestTarget returns a cell.
            StartCoroutine(MyFunction.DelayDo(() =>
            {
                RhChange();
                StartCoroutine(MyFunction.DelayDo(() => Action(), UnityEngine.Random.Range(0.5f, 1.5f)));
            }, UnityEngine.Random.Range(0.5f, 1.5f)));
        }
    }

    /// <summary>
    /// Fallback pick. A Range(0,3) &gt;= BPLevel roll passes 2 in 3 at level 1, 1 in 3 at level 2
    /// and never at 3. When it passes, the method first returns a cell from a Bad list for a hex
    /// whose number matches neither hex number of BattleCtrl.Instance.rh. Otherwise it gathers the
    /// empty cells that fit the current style and picks one at random, preferring cells outside
    /// both Bad lists. It returns null only when no empty cell fits.
    /// </summary>
    private Map GetRandomTarget()
    {
        if (UnityEngine.Random.Range(0, 3) >= BPLevel)
        {
            if (Battlerh.mHex[0].Num != BattleCtrl.Instance.rh.mHex[0].Num && Battlerh.mHex[0].Num != BattleCtrl.Instance.rh.mHex[1].Num && target0Bad.Count > 0)
            {
                return target0Bad[UnityEngine.Random.Range(0, target0Bad.Count)];
            }
            else if (Battlerh.mHex[1].Num != BattleCtrl.Instance.rh.mHex[0].Num && Battlerh.mHex[1].Num != BattleCtrl.Instance.rh.mHex[1].Num && target1Bad.Count > 0)
            {
                return target1Bad[UnityEngine.Random.Range(0, target1Bad.Count)];
            }
        }
        EmptyMap.Clear();
        EmptyMap2.Clear();
        // The board has GameManager.Length * 2 - 1 rows, each read with its own length.
        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
        {
            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
            {
                if (GameManager.MapArray[i][j].Bo_Empty && GameManager.MapArray[i][j].FitStyle(Battlerh.CurrentStyle))
                {
                    EmptyMap2.Add(GameManager.MapArray[i][j]);
                    if (!target0Bad.Contains(GameManager.MapArray[i][j]) && !target1Bad.Contains(GameManager.MapArray[i][j]))
                    {
                        EmptyMap.Add(GameManager.MapArray[i][j]);
                    }
                }
            }
        }
        // Random hex for the cells picked below; the Bad-list returns above keep the previous
        // HexID.
        HexID = UnityEngine.Random.Range(0, 2);

        // Range(1,3) is 1 or 2, so level 1 always, level 2 half the time and level 3 never picks
        // from all fitting cells, Bad ones included.
        if (UnityEngine.Random.Range(1, 3) >= BPLevel && EmptyMap2.Count > 0)
        {
            return EmptyMap2[UnityEngine.Random.Range(0, EmptyMap2.Count)];
        }
        else
        {
            if (EmptyMap.Count == 0)
            {
                if (EmptyMap2.Count == 0)
                {
                    return null;
                }
                else
                {
                    return EmptyMap2[UnityEngine.Random.Range(0, EmptyMap2.Count)];
                }
            }
            else
            {
                return EmptyMap[UnityEngine.Random.Range(0, EmptyMap.Count)];
            }
        }
    }
    /// <summary>
    /// Reads the numbers on BattleCtrl.Instance.rh's hexes, with n1 set to 0 when it has one hex,
    /// and lists the board cells that fit them under its style. If a list holds exactly one cell,
    /// that cell is returned when it also fits Battlerh's style, else null. With one cell in each
    /// list, the larger number decides, and n0 wins a tie. When neither list holds exactly one
    /// cell, it falls back to GetRandomTarget.
    /// </summary>
    private Map CheckOpBest()
    {
        //双方对垒
        Optarget0.Clear();
        Optarget1.Clear();

        n0 = BattleCtrl.Instance.rh.mHex[0].Num;
        if (BattleCtrl.Instance.rh.CurrentNum == 2)
        {
            n1 = BattleCtrl.Instance.rh.mHex[1].Num;
        }
        else
        {
            n1 = 0;
        }
        // n0 is scanned only from 4 up and n1 only above 4; smaller numbers leave their list
        // empty.
        if (n0 >= 4)
        {
            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
            {
                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                {
                    GameManager.MapArray[i][j].CheckFitNum(n0, BattleCtrl.Instance.rh.CurrentStyle, 0, Optarget0, Optarget0Bad);
                }
            }
        }
        if (n1 > 4)
        {
            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
            {
                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
                {
                    GameManager.MapArray[i][j].CheckFitNum(n1, BattleCtrl.Instance.rh.CurrentStyle, 0, Optarget1, Optarget1Bad);
                }
            }
        }

        if (Optarget0.Count == 0 && Optarget1.Count == 0)
        {
            return GetRandomTarget();
        }
        else if (Optarget0.Count == 1 && Optarget1.Count == 1)
        {
            if (n0 >= n1)
            {
                if (Optarget0[0].FitStyle(Battlerh.CurrentStyle))
                {
                    return Optarget0[0];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (Optarget1[0].FitStyle(Battlerh.CurrentStyle))
                {
                    return Optarget1[0];
                }
                else
                {
                    return null;
                }
            }
        }
        else if (Optarget0.Count == 1)
        {
            if (Optarget0[0].FitStyle(Battlerh.CurrentStyle))
            {
                return Optarget0[0];
            }
            else
            {
                return null;
            }
        }
        else if (Optarget1.Count == 1)
        {
            if (Optarget1[0].FitStyle(Battlerh.CurrentStyle))
            {
                return Optarget1[0];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return GetRandomTarget();
        }
    }
    /// <summary>
    /// Fills target0/target1 with the cells where each hex's number fits, plus the Bad lists. It
    /// then chooses between its own best cell, a cell from CheckOpBest, a random or Bad cell, and
    /// null, which tells Action to change style. For its own cells it takes the highest FitLevel
    /// per hex and sets HexID to the hex to be placed.
    /// </summary>
    private Map GetBestTarget()
    {
        target0.Clear();
        target1.Clear();
        target0Bad.Clear();
        target1Bad.Clear();
        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
        {
            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
            {
                if (Battlerh.CurrentNum == 2)
                {
                    if (Battlerh.mHex[0].Num == Battlerh.mHex[1].Num)
                    {
                        GameManager.MapArray[i][j].CheckFitNum(Battlerh.mHex[0].Num, Battlerh.CurrentStyle, 0, target0, target0Bad, 1);
                        GameManager.MapArray[i][j].CheckFitNum(Battlerh.mHex[1].Num, Battlerh.CurrentStyle, 1, target1, target1Bad, 1);
                    }
                    else
                    {
                        GameManager.MapArray[i][j].CheckFitNum(Battlerh.mHex[0].Num, Battlerh.CurrentStyle, 0, target0, target0Bad);
                        GameManager.MapArray[i][j].CheckFitNum(Battlerh.mHex[1].Num, Battlerh.CurrentStyle, 1, target1, target1Bad);
                    }
                }
                else
                {
                    GameManager.MapArray[i][j].CheckFitNum(Battlerh.mHex[0].Num, Battlerh.CurrentStyle, 0, target0, target0Bad);
                }
            }
        }

        // Both own hexes are weak (number below 3 or no fitting cell) while an rh hex is above 4.
        if ((Battlerh.mHex[0].Num < 3 || target0.Count == 0) && (Battlerh.mHex[1].Num < 3 || target1.Count == 0) && (BattleCtrl.Instance.rh.mHex[0].Num > 4 || BattleCtrl.Instance.rh.mHex[1].Num > 4))
        {
            // This roll can only pass once more than 40% of InitHP is lost. For example, InitHP
            // 100 and P2Hp 30 draw from 0 to 70 and need more than 40.
            if (UnityEngine.Random.Range(0, BattleCtrl.InitHP - BattleCtrl.Instance.P2Hp) > BattleCtrl.InitHP * 0.4f)
            {
                target0.Clear();
                target1.Clear();
                return CheckOpBest();
            }
        }


        if (target0.Count == 0 && target1.Count == 0)
        {
            // Same Bad-list roll as in GetRandomTarget; it never passes at level 3.
            if(UnityEngine.Random.Range(0,3)>=BPLevel)
            {
                if (target0Bad.Count > 0)
                {
                    return target0Bad[UnityEngine.Random.Range(0, target0Bad.Count)];
                }
                else if (target1Bad.Count > 0)
                {
                    return target1Bad[UnityEngine.Random.Range(0, target1Bad.Count)];
                }
            }


            // null makes Action call RhChange, which raises UseRubbishNum, so these returns stop
            // once the count reaches 4 + BPLevel.
            if (BattleCtrl.Instance.p1hp < 10 && BattleCtrl.Instance.p2hp < 10 && UseRubbishNum < 4 + BPLevel)
            {
                return null;
            }
            else
            {
                if (UnityEngine.Random.Range(0, BattleCtrl.InitHP - BattleCtrl.Instance.P2Hp) > BattleCtrl.InitHP * 0.4f && UseRubbishNum < 4 + BPLevel)
                {
                    return null;
                }
                else
                {
                    // CheckOpBest runs when P2Hp is below 30 per level (under 60 at level 2) or
                    // with chance BPLevel in 4; otherwise a random cell is picked.
                    if (BattleCtrl.Instance.P2Hp < 30 * BPLevel || UnityEngine.Random.Range(0, 4) < BPLevel)
                    {
                        return CheckOpBest();
                    }
                    else
                    {
                        return GetRandomTarget();
                    }
                }                
            }
        }

        // The highest FitLevel wins, and each tie replaces the current pick on a coin flip. With
        // three tied cells, the last wins half the time and the first a quarter. MaxNum starts at
        // 0, so level-0 cells enter only through the coin flip.
        int MaxNum0 = 0, MaxNum1 = 0;
        if (target0.Count > 0)
        {
            foreach (Map m in target0)
            {
                if (m.FitLevel0 > MaxNum0)
                {
                    bm0 = m;
                    MaxNum0 = m.FitLevel0;
                }
                else if (m.FitLevel0 == MaxNum0)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        bm0 = m;
                        MaxNum0 = m.FitLevel0;
                    }
                }
            }
        }
        // A one-hex piece only ever places hex 0.
        if (Battlerh.CurrentNum == 1)
        {
            HexID = 0;
            return bm0;
        }
        if (target1.Count > 0)
        {
            foreach (Map m in target1)
            {
                if (m.FitLevel1 > MaxNum1)
                {
                    bm1 = m;
                    MaxNum1 = m.FitLevel1;
                }
                else if (m.FitLevel1 == MaxNum1)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        bm1 = m;
                        MaxNum1 = m.FitLevel1;
                    }
                }
            }
        }

        // A hex with no positive FitLevel yields to the other. When both have one, the hex with
        // the larger number is placed, with a coin flip on equal numbers.
        if (MaxNum0 == 0)
        {
            HexID = 1;
            return bm1;
        }
        else if (MaxNum1 == 0)
        {
            HexID = 0;
            return bm0;
        }
        else
        {
            if (Battlerh.mHex[0].Num > Battlerh.mHex[1].Num)
            {
                HexID = 0;
                return bm0;
            }
            else if (Battlerh.mHex[0].Num < Battlerh.mHex[1].Num)
            {
                HexID = 1;
                return bm1;
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    HexID = 0;
                    return bm0;
                }
                else
                {
                    HexID = 1;
                    return bm1;
                }
            }
        }
    }

    /// <summary>
    /// Runs only while BattleCtrl.bo_Start is set. A z angle of exactly 0 on hex hexID counts as
    /// not rotated. The cell is checked with FitStyle at direction 1 or -1, the sign swapped by
    /// rotation and by hex; on failure the piece snaps back, rotates and retries in 0.5 s.
    /// Otherwise the piece center is offset from the cell by the style's shape and tweened there,
    /// and RhSet runs on arrival.
    /// </summary>
    private void RhSetTo(Map targetMap, int hexID, float speed)
    {
        if (BattleCtrl.bo_Start)
        {
            if (Battlerh.mHex[hexID].transform.localEulerAngles.z == 0)
            {
                bo_isRotation = false;
            }
            else
            {
                bo_isRotation = true;
            }
            offset = Vector3.zero;

            if (targetMap.FitStyle(Battlerh.CurrentStyle))
            {
                if (hexID == 0)
                {
                    if ((!bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, 1)) || (bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, -1)))
                    {
                        RhBack();
                        RhRotation();
                        // The retry reads the Target and HexID fields, not this call's arguments.
                        StartCoroutine(MyFunction.DelayDo(() => RhSetTo(Target, HexID, SetSpeed), 0.5f));
                        return;
                    }

                }
                else
                {
                    if ((!bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, -1)) || (bo_isRotation && !targetMap.FitStyle(Battlerh.CurrentStyle, 1)))
                    {
                        RhBack();
                        RhRotation();
                        StartCoroutine(MyFunction.DelayDo(() => RhSetTo(Target, HexID, SetSpeed), 0.5f));
                        return;
                    }
                }
            }
            else
            {
                // A cell that does not fit the style gets no move and no retry.
                return;
            }
            // Style 1 offsets by half of Clearance along x. Styles 2 and 3 offset by a quarter of
            // Clearance in x and that times 1.71 in y, with opposite y signs. Rotation negates the
            // offset.
            if (Battlerh.CurrentStyle == 1)
            {
                if (!bo_isRotation)
                {
                    offset = new Vector3(GameManager.Clearance / 2, 0);
                }
                else
                {
                    offset = new Vector3(-GameManager.Clearance / 2, 0);
                }
            }
            else if (Battlerh.CurrentStyle == 2)
            {
                if (!bo_isRotation)
                {
                    offset = new Vector3(GameManager.Clearance / 4, -GameManager.Clearance / 4 * 1.71f);
                }
                else
                {
                    offset = new Vector3(-GameManager.Clearance / 4, GameManager.Clearance / 4 * 1.71f);
                }
            }
            else if (Battlerh.CurrentStyle == 3)
            {
                if (!bo_isRotation)
                {
                    offset = new Vector3(GameManager.Clearance / 4, GameManager.Clearance / 4 * 1.71f);
                }
                else
                {
                    offset = new Vector3(-GameManager.Clearance / 4, -GameManager.Clearance / 4 * 1.71f);
                }
            }

            // Hex 1 mirrors hex 0's offset, so either hex can be put on the same cell.
            if (hexID == 1)
            {
                offset *= -1;
            }
            RhMoveTo(targetMap.transform.position + offset, speed, true);
        }
    }
    /// <summary>
    /// Only placement moves call RhSet on arrival; moveTarget keeps the target so RhSet can retry.
    /// </summary>
    private void RhMoveTo(Vector3 target, float speed, bool bo_set = false)
    {
        moveTarget = target;
        Battlerh.transform.SetLocalPositionZ(-1f);
        if (bo_set)
        {
            iTween.MoveTo(Battlerh.gameObject, iTween.Hash("position", target, "speed", speed, "easetype", iTween.EaseType.easeOutQuad,
                "oncompletetarget", this.gameObject, "oncomplete", "RhSet"));
        }
        else
        {
            iTween.MoveTo(Battlerh.gameObject, iTween.Hash("position", target, "speed", speed, "easetype", iTween.EaseType.easeOutQuad));
        }
    }
    private void RhRotation()
    {
        Battlerh.Rotation();
    }
    private void RhChange()
    {
        GameEggsCtrl.instance.AddRubbishNum();
        UseRubbishNum++;
        Battlerh.CheckStyle(true);
    }
    /// <summary>
    /// When every hex has found a cell the piece is committed; otherwise it snaps back and starts
    /// the move to moveTarget again.
    /// </summary>
    private void RhSet()
    {
        if (Battlerh.chooseMap.Count == Battlerh.CurrentNum)
        {
            Battlerh.Initial();
            return;
        }
        // Returning to StartPos first makes the retried tween start from the same place.
        RhBack();
        RhMoveTo(moveTarget, SetSpeed, true);
    }
    private void RhBack()
    {
        // The running tween is stopped before the reset; otherwise it would keep moving the piece
        // and could still fire RhSet.
        iTween.Stop(Battlerh.gameObject);
        Battlerh.transform.localPosition = Battlerh.StartPos;
    }
}
