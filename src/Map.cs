/*
 * Each instance is one cell of a jagged hex board in MapArray, addressed by row Vertical and
 * column Horizontal: Num 0 is empty, 1 to 7 is a piece, and reaching 8 explodes. SetArround fills
 * MapDic with six neighbour coordinates, which the helpers bounds-check against MapArray.
 * CheckAround flood-fills equal neighbours into the centre's SameMap and merges groups of three or
 * more into the centre, raising it and repeating as a chain. Smaller groups store FitLevel scores,
 * which CheckFitNum sums to rank empty cells. In Classic, each change to Num or FitLevel is saved
 * to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour {
	
	enum Arround{
		UpLeft=0,
		UpRight=1,
		MidLeft=2,
		MidRight=3,
		LowLeft=4,
		LowRight=5
	}

	public tk2dSprite tk2dsp;
	public tk2dSprite hex;
	/// <summary>
	/// Board shared by the cells; the bounds checks assume GameManager.Length * 2 - 1 rows.
	/// </summary>
	public Map[][] MapArray;	
	public RandomHex rh;
	public Compose Hex_Compose;
	public Vector3 Pos;
	public int Vertical;
	public int Horizontal;
	/// <summary>
	/// Hexagon whose drop started the merge under way here; it is released by setting its
	/// bo_checkover back to true.
	/// </summary>
	private Hexagon _hex;

	public int combo;
	public int Combo{
		get{
			return combo;
		}
		set{
			// The popup appears only when the combo grows and is at least 2.
			if(combo < value &&  value > 1){
				// Example: the first merge takes Combo from 0 to 1 and shows no popup, while a
				// chained second merge takes it to 2 and spawns one 0.3 s later.
				StartCoroutine(MyFunction.DelayDo(delegate() {
					var _AS = Instantiate(Resources.Load("AddScore"),transform.position,Quaternion.identity) as GameObject;
					_AS.transform.localScale = transform.parent.localScale;
					_AS.GetComponent<AddScore>().SetCombo(value);
				},0.3f));
			}
			combo = value;
		}
	}

	public int num;
	public int Num{
		get{
			return num;
		}
		set{
			// Stopping tweens and snapping back to Pos ends any shake from an earlier value of 8
			// or more before the new value applies.
			iTween.Stop(gameObject);
			transform.position = Pos;
			num = value;
			// Values of 8 or more only shake the cell, so sprite and collider keep their last
			// state; CheckAround explodes a cell that reaches exactly 8 after 0.2 s.
			if(num < 8){
				// Empty cells leave the seven list, reset FitLevel and turn the collider on so
				// Hexagon rays can hit them; occupied cells turn it off.
				if(num == 0){
					GameEggsCtrl.instance.RemoveSevenList(this);
					FitLevel = 0;
					tk2dsp.color = new Color32(255,255,255,255);
					collider.enabled = true;	
				}else{
					if(num == 7){
						GameEggsCtrl.instance.AddSevenList(this);
					}
					tk2dsp.color = new Color32(255,255,255,255);
					collider.enabled = false;	
				}
				tk2dsp.SetSprite(num.ToString());
			}else{
				iTween.ShakePosition(gameObject,new Vector3(0.1f,0.1f,0) * transform.parent.localScale.x,0.2f);
			}
			// The save key joins the Classic scene number, Vertical and Horizontal as text, and
			// the raw value is stored, even 8 or more.
			if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){
				PlayerPrefs.SetInt(((int)GameManager.SceneName.Classic).ToString() + Vertical.ToString() + Horizontal.ToString(),value);
			}
		}
	}

	public bool bo_choose;
	public bool Bo_choose{
		get{
			return bo_choose;
		}
		set{
			bo_choose = value;
			// Only an empty cell shows selection, at alpha 128 of 255.
			if(Num == 0){
				if(bo_choose){
					tk2dsp.color = new Color32(255,255,255,128);
				}else{
					tk2dsp.color = new Color32(255,255,255,255);
				}
			}
		}
	}

	public bool Bo_Empty{
		get{
			if(Num == 0 && gameObject.activeSelf){
				return true;
			}
			return false;
		}
	}

	private void Awake(){
		tk2dsp = GetComponent<tk2dSprite>();
	}

	/// <summary>
	/// Handlers are removed on disable, so static events do not reach disabled or destroyed cells.
	/// </summary>
	private void OnEnable(){
		GameEventManager.GameOver += GameOver;
		GameEventManager.GameRestart += Clear;
		GameEventManager.ClearAll += ClearAll;
		GameEventManager.Resurrection += Resurrection;
	}

	private void OnDisable(){
		GameEventManager.GameOver -= GameOver;
		GameEventManager.GameRestart -= Clear;
		GameEventManager.ClearAll -= ClearAll;
		GameEventManager.Resurrection -= Resurrection;
	}

    private void Start()
    {
        Initial();
    }

	/// <summary>
	/// Pos must be set first because the Num setter snaps the cell to Pos; setting Num earlier
	/// would move it to (0,0,0).
	/// </summary>
	private void Initial(){
		Pos = transform.position;
		if(GameManager.CurrentScene == GameManager.SceneName.Classic){
			if(ClassicCtrl.bo_readRecord){
				Num = PlayerPrefs.GetInt(((int)GameManager.CurrentScene).ToString() + Vertical.ToString() + Horizontal.ToString(),0);
			}else{
				Num = 0;
			}
		}
		SetSkin();

		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){
			FitLevel = PlayerPrefs.GetInt("fitlevel" + ((int)GameManager.SceneName.Classic).ToString() + Vertical.ToString() + Horizontal.ToString(),0);
		}

		Bo_choose = false;

		if(GameManager.isNew){
			collider.enabled = false;
			tk2dsp.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Maps each Arround slot to a row and column; off-board coordinates are kept and filtered when
	/// used.
	/// </summary>
	public Dictionary<int,Vector2> MapDic = new Dictionary<int,Vector2>();
	public List<Map> SameMap = new List<Map>();

	/// <summary>
	/// Must run once per cell, since Dictionary.Add throws on duplicate keys. The up and down
	/// offsets depend on whether the row lies above, on or below row Length - 1. Example with
	/// Length 5: row 2 gets (1,H-1),(1,H),(3,H),(3,H+1); row 4 gets (3,H-1),(3,H),(5,H-1),(5,H);
	/// row 6 gets (5,H),(5,H+1),(7,H-1),(7,H).
	/// </summary>
	public void SetArround(){
		MapDic.Add((int)Arround.MidLeft,new Vector2(Vertical,Horizontal - 1));
		MapDic.Add((int)Arround.MidRight,new Vector2(Vertical,Horizontal + 1));

		if(Vertical < GameManager.Length - 1){
			MapDic.Add((int)Arround.UpLeft,new Vector2(Vertical - 1,Horizontal -1));
			MapDic.Add((int)Arround.UpRight,new Vector2(Vertical - 1,Horizontal));
			MapDic.Add((int)Arround.LowLeft,new Vector2(Vertical + 1 ,Horizontal));
			MapDic.Add((int)Arround.LowRight,new Vector2(Vertical + 1 ,Horizontal + 1));
		}else if(Vertical == GameManager.Length - 1){
			MapDic.Add((int)Arround.UpLeft,new Vector2(Vertical - 1,Horizontal -1));
			MapDic.Add((int)Arround.UpRight,new Vector2(Vertical - 1,Horizontal));
			MapDic.Add((int)Arround.LowLeft,new Vector2(Vertical + 1 ,Horizontal - 1));
			MapDic.Add((int)Arround.LowRight,new Vector2(Vertical + 1 ,Horizontal));
		}else{
			MapDic.Add((int)Arround.UpLeft,new Vector2(Vertical - 1,Horizontal));
			MapDic.Add((int)Arround.UpRight,new Vector2(Vertical - 1,Horizontal + 1));
			MapDic.Add((int)Arround.LowLeft,new Vector2(Vertical + 1 ,Horizontal - 1));
			MapDic.Add((int)Arround.LowRight,new Vector2(Vertical + 1 ,Horizontal));
		}
	}

	/// <summary>
	/// Set reads this cell's Num before the cell empties at the end, so the effect carries the old
	/// number toward target. The opponent flag comes from rh in Classic and from the battle turn
	/// otherwise.
	/// </summary>
	public void Compose(Map target,int combo){
		var _com = Instantiate(Hex_Compose,transform.position,Quaternion.identity) as Compose;
		_com.transform.localScale = transform.parent.localScale;
		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){
			_com.bo_Opponent = rh.bo_Opponent;
		}else{
			_com.bo_Opponent = !BattleCtrl.Instance.bo_MyTurn;	
		}
		_com.Set(target.transform.position,Num,combo);
		if(_hex != null){
			_hex.bo_checkover = true;
			_hex = null;
		}
		Num = 0;
	}

	public void CheckEmpty(RandomHex _rh){
		if(Bo_Empty){
			if(!_rh.AllowStyle.Contains(0)){
				_rh.AllowStyle.Add(0);
			}

			if(!_rh.AllowStyle.Contains(1) && AllowStyle(1)){
				_rh.AllowStyle.Add(1);
			}

			if(!_rh.AllowStyle.Contains(2) && AllowStyle(2)){
				_rh.AllowStyle.Add(2);
			}

			if(!_rh.AllowStyle.Contains(3) && AllowStyle(3)){
				_rh.AllowStyle.Add(3);
			}
		}
	}

	/// <summary>
	/// Style 0 needs only this cell to be empty. Styles 1, 2 and 3 need an empty neighbour on the
	/// MidLeft/MidRight, UpLeft/LowRight or UpRight/LowLeft axis, read from MapDic, so SetArround
	/// must have run. Any other style returns false.
	/// </summary>
	public bool AllowStyle(int style){
		if(style == 0){
			if(Bo_Empty){
				return true;
			}
		}else if(style == 1){
			if(IsEmpty(MapDic[(int)Arround.MidLeft]) || IsEmpty(MapDic[(int)Arround.MidRight])){
				return true;
			}
		}else if(style == 2){
			if(IsEmpty(MapDic[(int)Arround.UpLeft]) || IsEmpty(MapDic[(int)Arround.LowRight])){
				return true;
			}
		}else if(style == 3){
			if(IsEmpty(MapDic[(int)Arround.UpRight]) || IsEmpty(MapDic[(int)Arround.LowLeft])){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Also requires Bo_Empty. secStyle -1 or 1 demands one given side of the axis be empty, and 0
	/// accepts either. Style 3 maps -1 to LowLeft and 1 to UpRight, while style 2 maps -1 to
	/// UpLeft.
	/// </summary>
	public bool FitStyle(int style,int secStyle = 0){
		if(Bo_Empty && AllowStyle(style)){
			if(style == 0){
				return true;
			}else if(style == 1){
				if(secStyle == -1 && !IsEmpty(MapDic[(int)Arround.MidLeft])){
					return false;
				}else if(secStyle == 1 && !IsEmpty(MapDic[(int)Arround.MidRight])){
					return false;
				}
				return true;
			}else if(style == 2){
				if(secStyle == -1 && !IsEmpty(MapDic[(int)Arround.UpLeft])){
					return false;
				}else if(secStyle == 1 && !IsEmpty(MapDic[(int)Arround.LowRight])){
					return false;
				}
				return true;
			}else if(style == 3){
				if(secStyle == -1 && !IsEmpty(MapDic[(int)Arround.LowLeft])){
					return false;
				}else if(secStyle == 1 && !IsEmpty(MapDic[(int)Arround.UpRight])){
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Off-board coordinates count as not empty. Example with Length 5: row 9 or column -1 returns
	/// false.
	/// </summary>
	public bool IsEmpty(Vector2 v2){
		var x = (int)v2.x;
		var y = (int)v2.y;
		if(x >= 0 && x < GameManager.Length * 2 - 1 && y >= 0 && y < MapArray[x].Length ){
			return MapArray[x][y].Bo_Empty;
		}
		return false;
	}

    /// <summary>
    /// Recursive flood fill. The call with center == this resets SameMap, and GetMapNum re-enters
    /// this method for each unseen neighbour with an equal Num, passing the same center.
    /// </summary>
    public void CheckAround(Map center, Hexagon h = null)
    {
        if (center == this)
        {
            SameMap.Clear();
            SameMap.Add(this);
        }

        foreach(var _v2 in MapDic)
        {
            GetMapNum(_v2.Value, center);
        }

        if(center == this)
        {
            // Every member except the centre flies to it and empties, and the centre rises by one
            // after 0.3 s. Example: three 4s leave a single 5, which is checked again for a chain;
            // reaching 8 explodes the ring instead.
            if(SameMap.Count > 2)
            {
				GameEggsCtrl.instance.Compose(num,SameMap.Count);
                if (h != null)
                {
                    _hex = h;
                    h.bo_checkover = false;
                }
                Combo++;
                foreach (var sm in SameMap)
                {
                    if (sm != this)
                    {
                        sm.Compose(center,Combo);
                    }else{
						MusicCtrl.Instance.Play(Combo);
                        StartCoroutine(MyFunction.DelayDo(delegate() {
                            // Skips the step if the centre was emptied during the wait.
                            if (Num > 0)
                            {
                                Num++;
                                if (Num > GameManager.MaxNum)
                                {
                                    GameManager.MaxNum = Num;
                                }
                                if (Num == 8)
                                {
                                    StartCoroutine(MyFunction.DelayDo(delegate() {
                                        ExplodeAround(h);
                                    }, 0.2f));
                                }
                                else
                                {
                                    InstantiateHex();
                                    CheckAround(this, h);
                                }
                            }
                        }, 0.3f));
                    }
                }
            }else{
				// Groups too small to merge leave scores for CheckFitNum: each cell of a pair gets
				// 2, and a lone cell gets 1. Releasing the Hexagon and zeroing Combo ends the
				// chain.
				if(SameMap.Count == 2){
					foreach (var sm in SameMap)
                	{
						sm.FitLevel = 2;
					}
				}else{
					FitLevel = 1;
				}
                if (h != null)
                {
                    _hex = null;
                    h.bo_checkover = true;
                }
                Combo = 0;
            }
        }
    }

	public void Explode(int combo){
        StartCoroutine(MyFunction.DelayDo(delegate() {
            var _AS = Instantiate(Resources.Load("AddScore"),transform.position,Quaternion.identity) as GameObject;
            _AS.transform.localScale = transform.parent.localScale;
            if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){
                _AS.GetComponent<AddScore>().SetNum(Num,combo,rh.bo_Opponent); 
            }else{
                _AS.GetComponent<AddScore>().SetNum(Num,combo,!BattleCtrl.Instance.bo_MyTurn); 
            }
            InstantiateHex();
            Num = 0;
        },0.1f));
	}

    /// <summary>
    /// Plays the skin's explosion on this cell and explodes it together with each occupied in-board
    /// neighbour, one ring only. It adds a star in Classic and releases the Hexagon after 0.5 s.
    /// </summary>
    private void ExplodeAround(Hexagon h = null)
    {
		var _anim = Instantiate(Resources.Load("Ex/Ex" + GameManager.SkinID.ToString()),transform.position,Quaternion.identity) as GameObject;
		_anim.transform.localScale = transform.parent.localScale;
		_anim.transform.parent = transform;
        Explode(Combo);

        foreach (var _v2 in MapDic)
        {
            GetMapExplode(_v2.Value);
        }

        if (GameManager.CurrentScene == GameManager.SceneName.Classic)
        {
            GameManager.CurrentStarNum++;
        }

        MusicCtrl.Instance.PlayExplode();

        StartCoroutine(MyFunction.DelayDo(delegate() {
            if (h != null)
            {
                _hex = null;
                h.bo_checkover = true;
            }
        }, 0.5f));
        // Reset only after GetMapExplode has read Combo for the neighbours.
        Combo = 0;
    }

	public void GetMapExplode(Vector2 v2){
		var x = (int)v2.x;
		var y = (int)v2.y;
		if(x >= 0 && x < GameManager.Length * 2 - 1 && y >= 0 && y < MapArray[x].Length && MapArray[x][y].Num != 0){
			MapArray[x][y].Explode(Combo);
		}
	}

    /// <summary>
    /// The SameMap check stops the recursion from revisiting cells.
    /// </summary>
    public void GetMapNum(Vector2 v2,Map center)
    {
		var x = (int)v2.x;
		var y = (int)v2.y;
		if(x >= 0 && x < GameManager.Length * 2 - 1 && y >= 0 && y < MapArray[x].Length ){
			var m = MapArray[x][y];
			if(m.Num == Num && !center.SameMap.Contains(m)){
                center.SameMap.Add(m);
                m.CheckAround(center);
			}
		}
    }

	/// <summary>
	/// Score left by the last failed merge check: 2 for a pair member, 1 for a lone cell, 0 once
	/// emptied.
	/// </summary>
	public int fitlevel;
	public int FitLevel{
		get{
			return fitlevel;
		}
		set{
			fitlevel = value;
			if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){
				PlayerPrefs.SetInt("fitlevel" + ((int)GameManager.SceneName.Classic).ToString() + Vertical.ToString() + Horizontal.ToString(),value);
			}
		}
	}

	public int FitLevel0;
	public int FitLevel1;
	public int HexID;

	/// <summary>
	/// For an empty cell that fits the style, the accumulator picked by hexID starts at def and
	/// adds the FitLevel of each in-board neighbour holding n. A total of exactly 1 goes to
	/// mArrayBad, a total above 1 goes to mArray, and 0 goes to neither. Example with def 0: a
	/// neighbour from a pair gives 2, so the cell goes to mArray.
	/// </summary>
	public void CheckFitNum(int n,int style,int hexID,List<Map> mArray,List<Map> mArrayBad,int def = 0){
		if(Bo_Empty && FitStyle(style)){
			if(hexID == 0){
				FitLevel0 = def;
			}else{
				FitLevel1 = def;
			}
			HexID = hexID;
			foreach(var _v2 in MapDic){
				CheckNum(_v2.Value,n);
			}
			if((HexID == 0 && FitLevel0 == 1) || (HexID == 1 && FitLevel1 == 1)){
				mArrayBad.Add(this);
			}else if((HexID == 0 && FitLevel0 > 1) || (HexID == 1 && FitLevel1 > 1)){					
				mArray.Add(this);
			}	
		}
	}

	public void CheckNum(Vector2 v2,int n){
		var x = (int)v2.x;
		var y = (int)v2.y;
		if(x >= 0 && x < GameManager.Length * 2 - 1 && y >= 0 && y < MapArray[x].Length && MapArray[x][y].Num == n){
			if(HexID == 0){
				FitLevel0 += MapArray[x][y].FitLevel;
			}else{
				FitLevel1 += MapArray[x][y].FitLevel;
			}
		}
	}

	private void ClearAll(){
		DestroyImmediate(gameObject);
	}

	private void Resurrection(){
		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){	
			PlayerPrefs.SetInt(((int)GameManager.SceneName.Classic).ToString() + Vertical.ToString() + Horizontal.ToString(),Num);
		}
	}

	private void GameOver(){
		if(GameManager.SceneList.Contains(GameManager.SceneName.Classic)){	
			PlayerPrefs.SetInt(((int)GameManager.SceneName.Classic).ToString() + Vertical.ToString() + Horizontal.ToString(),0);			
		}
	}

	public void Clear()
    {
        if (Num > 0)
        {
            InstantiateHex();
            Num = 0;
        }
    }

	/// <summary>
	/// The copy shows Num clamped to 1..7, so a cell at 8 shows 7. It fades through Disappear over
	/// 0.3 s and is destroyed when the fade ends.
	/// </summary>
	private void InstantiateHex(){
		fadeSprite = Instantiate(hex,hex.transform.position,Quaternion.identity) as tk2dSprite;
		fadeSprite.transform.localScale = transform.parent.localScale;
		fadeSprite.SetSprite(GameManager.Instance.GetSkin(), Mathf.Clamp(Num,1,7).ToString());
		iTween.ValueTo(fadeSprite.gameObject,
	               iTween.Hash(
			"from",0,
			"to",1,
			"time",0.3f,
			"easetype",iTween.EaseType.linear,
			"onupdate","Disappear",
			"onupdatetarget",this.gameObject)
		);
		fadeSprite.gameObject.SetActive(true);
		Destroy(fadeSprite.gameObject,0.3f);
	}

	/// <summary>
	/// value runs from 0 to 1; for example, 0.5 gives scale 1.25 and alpha 0.5.
	/// </summary>
	private void Disappear(float value){
		float scale = Mathf.Lerp(1f,1.5f,value);
		float alpha = Mathf.Lerp(1f,0,value);
		fadeSprite.color = new Color(1,1,1,alpha);
		fadeSprite.scale = new Vector3(scale,scale,1);
	}

	private void SetSkin(){
		tk2dsp.SetSprite(GameManager.Instance.GetSkin(),Num.ToString());
	}


	private tk2dSprite fadeSprite;
}
