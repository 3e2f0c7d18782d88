using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DedicatedData;
public class RandomHex : MonoBehaviour {
	public GameObject Hex_Light;
	public bool bo_Opponent;
	public GameObject BtnCtrl;
	/// <summary>
	/// CurrentNum is the number of hexes in the piece (1 or 2); CurrentStyle is the layout from 0
	/// to 3 chosen in Appear.
	/// </summary>
	public int CurrentNum,CurrentStyle;
	public Hexagon[] mHex;
    /// <summary>
    /// Home position captured in Awake; the piece is moved back here before each new deal.
    /// </summary>
    public Vector3 StartPos;

	private float waited;
    public GameObject RubbishAnim;
    public GameObject rubbish1;
    public GameObject rubbish2;
    public float ratio = 1;
    public List<Map> chooseMap = new List<Map>();
    /// <summary>
    /// Filled by Map.CheckEmpty with this instance; the scans stop calling it once the list holds 4
    /// entries.
    /// </summary>
    public List<int> AllowStyle = new List<int>();
    private List<Map> MapList = new List<Map>();
    /// <summary>
    /// Both lists are filled by Map.CheckFitNum during CheckFit; an empty target list starts the
    /// rubbish hint animation.
    /// </summary>
    public List<Map> target = new List<Map>();
    public List<Map> targetbad = new List<Map>();
	/// <summary>
	/// True only when both hexes report finished; style 0 marks the unused second hex finished in
	/// advance.
	/// </summary>
	public bool bo_CheckOver {
		get {
			if(mHex[0].bo_checkover && mHex[1].bo_checkover)
			{
				return true;
			}
			return false;
		}
	}

	void Awake()
	{
        StartPos = transform.position;
	}
    void OnEnable()
    {
        BtnCtrl.collider.enabled = true;
		mHex[0].rh = this;
		mHex[1].rh = this;
		if(!bo_Opponent)
		{
			UIEvents.UICtrl = this;
		}
		if(GameManager.isNew)
		{
			Appear(0,1,-1);
		}
		else if(GameManager.CurrentScene == GameManager.SceneName.Classic && PlayerPrefs.HasKey("ClassicStyle"))
		{
			transform.eulerAngles = Vector3.zero;
			transform.position = StartPos;
			StartCoroutine(NGUISetting.MyFunction.DelayDo(()=>{
				CheckAllowStyle();
				Appear(PlayerPrefs.GetInt("ClassicStyle"),PlayerPrefs.GetInt("ClassicNum0"),PlayerPrefs.GetInt("ClassicNum1"));
			},0.1f));
		}
		else
		{
			transform.eulerAngles = Vector3.zero;
			transform.position = StartPos;
			Init();
			CheckStyle();
		}
    }

    void OnDisable()
    {
        RubbishInit();
        iTween.Stop(gameObject);
        chooseMap.Clear();
		gameObject.SetActive(false);
    }

    void ClearChooseMap()
    {
        if (chooseMap.Count > 0)
        {
            foreach(var m in chooseMap)
            {
                m.Bo_choose = false;
            }
            chooseMap.Clear();
        }
    }
    public void Initial()
    {
		mHex[0].bo_checkover = true;
		mHex[1].bo_checkover = true;
		mHex[1].CheckTarget();
		mHex[0].CheckTarget();
		if(bo_CheckOver)
		{
			MusicCtrl.Instance.Play(8,false);
		}
		if(GameManager.isNew && TeachCtrl.Stage == 4)
		{
			TeachCtrl.instance.Close();
		}
		if(GameManager.SceneList.Contains(GameManager.SceneName.Battle))
		{
			BattleCtrl.Instance.StopReadTime();
		}
		StartCoroutine(WaitToAppear());
    }
    IEnumerator WaitToAppear()
    {
        waited = 0;
        BtnCtrl.collider.enabled = false;
        mHex[0].transform.localScale = Vector3.zero;
        mHex[1].transform.localScale = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        transform.position = StartPos;
        // Polls every 0.2 s and gives up after 2 s (10 polls), even if the hexes have not
        // finished.
        while (!bo_CheckOver && waited < 2f)
        {
            waited += 0.2f;
            yield return new WaitForSeconds(0.2f);
        }
        if (GameManager.isNew)
        {
            TeachCtrl.Stage++;
            GameEventManager.TriggerCheckTeach();
            mHex[0].transform.localScale = Vector3.zero;
            mHex[1].transform.localScale = Vector3.zero;
            transform.eulerAngles = Vector3.zero;
            transform.position = StartPos;
            // Tutorial script keyed on the stage just reached; stages without a case, such as 4
            // and 6, deal no piece here.
            switch (TeachCtrl.Stage)
            {
                case 1:
                    Appear(0,1,-1);
                    break;
                case 2:
                    Appear(0, 2, -1);
                    break;
                case 3:
                    Appear(3, 1, 2);
                    break;
                case 5:
                    Appear(3, 1, 2);
                    break;
                case 7:
                    CheckAllowStyle();
                    // The integer Random.Range excludes 4, so this picks a style from 0 to 3.
                    Appear(UnityEngine.Random.Range(0, 4));
                    break;
            }
        }
        else
        {
            CheckStyle();
        }
        BtnCtrl.collider.enabled = true;
    }
    public void Rotation()
    {
        // Ignored while any tween runs on the piece, so rapid taps cannot stack rotations.
        if (iTween.Count(gameObject) == 0)
        {
			GameEggsCtrl.instance.AddRotationNum();
            MusicCtrl.Instance.Play(7, false);
			if(GameManager.isNew && TeachCtrl.Stage == 3)
			{
				TeachCtrl.Stage++;
				GameEventManager.TriggerCheckTeach();
			}
			else if(GameManager.isNew && TeachCtrl.Stage == 4)
			{
				// At tutorial stage 4 the rotation is counted but the piece does not turn.
				return;
			}
            // Turns 180 degrees about z over 0.15 s, which swaps the two hexes' places.
            iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, transform.eulerAngles.z - 180f), "time", 0.15f, "easetype", iTween.EaseType.linear));
        }
    }
    /// <summary>
    /// Performs the same scan as CheckAllowStyle, then clears the piece if no layout fits; in
    /// Classic this ends the game.
    /// </summary>
    void Init() {
        AllowStyle.Clear();
		if(!bo_Opponent)
		{
	        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
	        {
	            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
	            {
	                if (AllowStyle.Count == 4)
	                    break;
	                GameManager.MapArray[i][j].CheckEmpty(this);
	            }
	        }
		}
		else
		{
	        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
	        {
	            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
	            {
	                if (AllowStyle.Count == 4)
	                    break;
	                GameManager.MapArray[i][j].CheckEmpty(this);
	            }
	        }
		}
        if (!(AllowStyle.Count > 0))
        {
            mHex[0].transform.localScale = Vector3.zero;
            mHex[1].transform.localScale = Vector3.zero;
            ClearChooseMap();
			if(GameManager.CurrentScene == GameManager.SceneName.Classic)
			{
				GameEventManager.TriggerGameOver();
			}
        }
    }



    public void CheckStyle(bool bo_rub=false)
    {
		// At tutorial stage 5 the stage advances and a fixed piece (style 2, both 3s) is dealt,
		// bypassing the random choice.
		if(GameManager.isNew && TeachCtrl.Stage == 5)
		{
			TeachCtrl.Stage++;
			GameEventManager.TriggerCheckTeach();
			Appear(2, 3, 3);
			return;
		}
		// In battle a normal deal ends the current turn; bo_rub true (rubbish use, timeout, retry
		// after clearing) deals without changing turn.
		if(GameManager.SceneList.Contains(GameManager.SceneName.Battle) && !bo_rub)
		{
			BattleCtrl.Instance.ChangeTurn();
		}		
        CheckAllowStyle();
        if (AllowStyle.Count > 0)
        {
            Appear(AllowStyle[UnityEngine.Random.Range(0, AllowStyle.Count)]);
        }
        else
        {
			mHex[0].transform.localScale = Vector3.zero;
			mHex[1].transform.localScale = Vector3.zero;
			ClearChooseMap();
			if(GameManager.CurrentScene == GameManager.SceneName.Classic)
			{
				GameEventManager.TriggerGameOver();
			}
			else
			{
	            MapList.Clear();
	            for (int i = 0; i < GameManager.Length * 2 - 1; i++)
	            {
	                for (int j = 0; j < GameManager.MapArray[i].Length; j++)
	                {
	                    MapList.Add(GameManager.MapArray[i][j]);
	                }
	            }
	            // Clears 19 distinct cells chosen at random, since each picked cell is removed
	            // from MapList; the board must hold at least 19 cells.
	            for (int i = 0; i < 19; i++)
	            {
	                int index = UnityEngine.Random.Range(0,MapList.Count);
	                MapList[index].Clear();
	                MapList.RemoveAt(index);
	            }
				GameEventManager.TriggerResurrection();
				// Retries 0.2 s later with bo_rub set, so the clearing pass does not change the
				// turn a second time.
				StartCoroutine(NGUISetting.MyFunction.DelayDo(()=>{
					CheckStyle(true);
				},0.2f));
			}
        }
    }

    public void CheckAllowStyle()
    {
		AllowStyle.Clear();
		if(!bo_Opponent)
		{
	        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
	        {
	            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
	            {
	                if (AllowStyle.Count == 4)
	                    break;
	                GameManager.MapArray[i][j].CheckEmpty(this);
	            }
	        }
		}
		else
		{
	        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
	        {
	            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
	            {
	                if (AllowStyle.Count == 4)
	                    break;
	                GameManager.MapArray[i][j].CheckEmpty(this);
	            }
	        }
		}
    }
    
    /// <summary>
    /// A Num argument of -1, or one not below GameManager.MaxNum, is replaced by a random number
    /// from the mode's rules.
    /// </summary>
    public void Appear(int style, int Num0=-1, int Num1=-1)
    {
        mHex[0].transform.localScale = Vector3.zero;
        mHex[1].transform.localScale = Vector3.zero;

        ClearChooseMap();
		if(Num0 != -1 && Num0 < GameManager.MaxNum)
		{
			mHex[0].Num = Num0;
		}
		else if(GameManager.SceneList.Contains(GameManager.SceneName.Classic))
		{
			if(GameManager.MaxNum > 7)
			{
				// With MaxNum above 7, a 7 is dealt with a chance that falls from 5% at score 0 to
				// 3% at 5000 or more, e.g. 4% at 2500; otherwise the number is 1 to 6.
				if(UnityEngine.Random.value < Mathf.Lerp(0.05f,0.03f,Mathf.Clamp(GameManager.CurrentScore/5000f,0,1)))
				{
					mHex[0].Num = 7;
				}
				else
				{
					mHex[0].Num = UnityEngine.Random.Range(1,7);
				}
			}
			else
			{
	        	// The integer Random.Range excludes MaxNum, giving 1 to MaxNum−1.
	        	mHex[0].Num = UnityEngine.Random.Range(1,GameManager.MaxNum);
			}
		}
		else
		{
			// Outside Classic the range grows with BattleCtrl.TurnNum: turns 0–10 give 1–5, turns
			// 11–20 give 1–6, and later turns give 1–7.
			if(BattleCtrl.TurnNum <= 10)
			{
				mHex[0].Num = UnityEngine.Random.Range(1,6);
			}
			else if(BattleCtrl.TurnNum <= 20)
			{
				mHex[0].Num = UnityEngine.Random.Range(1,7);
			}
			else
			{
				mHex[0].Num = UnityEngine.Random.Range(1,8);
			}	
		}
		if(Num1 != -1 && Num1 < GameManager.MaxNum)
		{
			mHex[1].Num = Num1;
		}
		else if(GameManager.SceneList.Contains(GameManager.SceneName.Classic))
		{
			if(GameManager.MaxNum > 7)
			{
				if(UnityEngine.Random.value < Mathf.Lerp(0.05f,0.03f,Mathf.Clamp(GameManager.CurrentScore/5000f,0,1)))
				{
					mHex[1].Num = 7;
				}
				else
				{
					mHex[1].Num = UnityEngine.Random.Range(1,7);
				}
			}
			else
			{
	        	mHex[1].Num = UnityEngine.Random.Range(1,GameManager.MaxNum);
			}
		}
		else
		{
			if(BattleCtrl.TurnNum <= 10)
			{
				mHex[1].Num = UnityEngine.Random.Range(1,6);
			}
			else if(BattleCtrl.TurnNum <= 20)
			{
				mHex[1].Num = UnityEngine.Random.Range(1,7);
			}
			else
			{
				mHex[1].Num = UnityEngine.Random.Range(1,8);
			}	
		}

		// Saved so OnEnable can deal the same piece again when Classic resumes.
		if(GameManager.CurrentScene == GameManager.SceneName.Classic)
		{
			//存储 style
			PlayerPrefs.SetInt("ClassicStyle",style);
			PlayerPrefs.SetInt("ClassicNum0",mHex[0].Num);
			PlayerPrefs.SetInt("ClassicNum1",mHex[1].Num);
		}
		CurrentStyle = style;
        switch (style)
        {
            // Single hex: the hidden second hex is marked finished with Num 0, so bo_CheckOver and
            // CheckFit ignore it.
            case 0:
                mHex[0].transform.position = StartPos ;
                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(false);
                mHex[1].bo_checkover = true;
                mHex[1].Num = 0;
                CurrentNum = 1;
                break;
            case 1:
                // Horizontal pair, each hex half a Clearance from the centre, scaled by ratio.
                mHex[0].transform.position = StartPos+ new Vector3(-GameManager.Clearance / 2f, 0, 0) * ratio;
                mHex[1].transform.position = StartPos + new Vector3(GameManager.Clearance / 2f, 0, 0) * ratio;
                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(true);
                CurrentNum = 2;
                break;
            case 2:
                mHex[0].transform.position = StartPos + new Vector3(-GameManager.Clearance / 4f, GameManager.Clearance / 4f * 1.71f, 0) * ratio;
                mHex[1].transform.position = StartPos + new Vector3(GameManager.Clearance / 4f, -GameManager.Clearance / 4f * 1.71f, 0) * ratio;
                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(true);
                CurrentNum = 2;
                break;
            case 3:
                mHex[0].transform.position = StartPos + new Vector3(-GameManager.Clearance / 4f, -GameManager.Clearance / 4f * 1.71f, 0) * ratio;
                mHex[1].transform.position = StartPos + new Vector3(GameManager.Clearance / 4f, GameManager.Clearance / 4f * 1.71f, 0) * ratio;
                mHex[0].gameObject.SetActive(true);
                mHex[1].gameObject.SetActive(true);
                CurrentNum = 2;
                break;
        }

        mHex[0].bo_Compose = true;
        mHex[1].bo_Compose = true;
        // A pair with equal numbers shows Hex_Light and clears bo_Compose on the second hex.
        if (mHex[0].Num == mHex[1].Num && CurrentNum == 2)
        {
            Hex_Light.SetActive(true);
            mHex[1].bo_Compose = false;
        }
        else
        {
            Hex_Light.SetActive(false);
        }

        iTween.ScaleTo(mHex[0].gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
        if (CurrentNum == 2)
            iTween.ScaleTo(mHex[1].gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));

		// The opponent's piece works on the local player's AllowStyle and rubbish animation.
		// CheckFit runs only when two or fewer layouts still fit.
		if(!bo_Opponent)
		{
	        if (AllowStyle.Count <= 2)
	        {
	            CheckFit();
	        }
			else
			{
				RubbishAnim.animation.wrapMode = WrapMode.Once;
			}
		}
		else
		{
	        if (BattleCtrl.Instance.rh.AllowStyle.Count <= 2)
	        {
	            BattleCtrl.Instance.rh.CheckFit();
	        }
			else
			{
				BattleCtrl.Instance.rh.RubbishAnim.animation.wrapMode = WrapMode.Once;
			}
		}
    }

    /// <summary>
    /// Asks each cell whether either hex's number fits there in the current style, passing 1 as the
    /// last argument when the pair's numbers match.
    /// </summary>
    public void CheckFit()
    {
        target.Clear();
        targetbad.Clear();
        for (int i = 0; i < GameManager.Length * 2 - 1; i++)
        {
            for (int j = 0; j < GameManager.MapArray[i].Length; j++)
            {
                if (CurrentNum == 2)
                {
                    if (mHex[0].Num == mHex[1].Num)
                    {
                        GameManager.MapArray[i][j].CheckFitNum(mHex[0].Num, CurrentStyle, 0, target, targetbad, 1);
                        GameManager.MapArray[i][j].CheckFitNum(mHex[1].Num, CurrentStyle, 1, target, targetbad, 1);
                    }
                    else
                    {
                        GameManager.MapArray[i][j].CheckFitNum(mHex[0].Num, CurrentStyle, 0, target, targetbad, 0);
                        GameManager.MapArray[i][j].CheckFitNum(mHex[1].Num, CurrentStyle, 1, target, targetbad, 0);
                    }
                }
                else
                {
                    GameManager.MapArray[i][j].CheckFitNum(mHex[0].Num, CurrentStyle, 0, target, targetbad, 0);
                }
            }
        }
        if (target.Count == 0)
        {
			if(GameManager.SceneList.Contains(GameManager.SceneName.Classic))
			{
				// In Classic the hint loops only if a rubbish use is held or fewer than two have
				// been bought; otherwise it always loops.
				if(GameManager.RubbishNum > 0 || GameManager.BuyRubbishNum < 2)
				{
					RubbishAnim.animation.wrapMode = WrapMode.Loop;
					RubbishAnim.animation.Play();
				}
			}
			else
			{
            	RubbishAnim.animation.wrapMode = WrapMode.Loop;
				RubbishAnim.animation.Play();
			}
        }
        else
        {
            RubbishAnim.animation.wrapMode = WrapMode.Once;
        }
    }

    /// <summary>
    /// Stops the hint animation and returns both rubbish parts to their rest pose; OnDisable calls
    /// it.
    /// </summary>
    public void RubbishInit()
    {
        RubbishAnim.animation.Stop();

        rubbish1.transform.localPosition = new Vector3(0, 0, 0.3f);
        rubbish1.transform.localEulerAngles = new Vector3(90, 0, 0);
        rubbish1.transform.localScale = Vector3.one;
        rubbish2.transform.localPosition = Vector3.zero;
        rubbish2.transform.localEulerAngles = new Vector3(90, 0, 0);
        rubbish2.transform.localScale = Vector3.one;
    }

}
