// The scene and prefabs that Unity would load, built in code: the game's objects, the UI camera with
// one child per screen (each with its controller and the objects and fields its code reads), the
// prefabs for Resources.Load and blank art (tk2d collections holding the sprite names the code sets).
// Buttons are tk2dUIItem objects sending the controllers' messages; world units: 100 px per unit.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using StandIn;
using D = GameManager.DataID;

// The "On End Edit" wiring of an InputField: the message its text goes to when typing ends.
public class EndEdit : MonoBehaviour { public GameObject target; public string method; }

public static class Scene
{
	/// <summary>
	/// The collection every sprite gets when Spr is called without one, so it must be assigned
	/// before the first such call; the sprite names are "0" to "26".
	/// </summary>
	static tk2dSpriteCollectionData UIArt;
	/// <summary>
	/// The five skin collections, indexed from 0; the board cell, the compose prefab and each piece
	/// tile start on Skins[0].
	/// </summary>
	static tk2dSpriteCollectionData[] Skins;
	/// <summary>
	/// The UIEvents object, which is the message target for the piece buttons made by Piece and for
	/// BtnHex2. It is assigned before the first Piece call, so those buttons never get a null
	/// target.
	/// </summary>
	static GameObject ev;

	/// <summary>
	/// Builds everything inactive, then activates the top objects at the end and returns the UI
	/// camera. Every Driver lookup goes through that camera by name ("UICamera"), with paths
	/// relative to it.
	/// </summary>
	public static GameObject Build()
	{
		// 15 frame names: "0" to "7", then "1c" to "7c". The Compose clip's "1c" frame is one of
		// them.
		var skinNames = Enumerable.Range(0, 8).Select(i => "" + i).Concat(Enumerable.Range(1, 7).Select(i => i + "c")).ToArray();
		Skins = Enumerable.Range(0, 5).Select(i => Art("Skin" + i, skinNames)).ToArray();
		// Made before any prefab so that Spr's default collection is already set.
		UIArt = Art("UI", Enumerable.Range(0, 27).Select(i => "" + i).ToArray());

		// prefabs
		var addScore = Go("AddScore", null);
		// The AddScore prefab gets a TextMesh, eight blank combo pictures, a hidden combo sprite,
		// a rigidbody, a disabled trail and a particle system, so that its controller finds each
		// part when cloned.
		var asc = addScore.AddComponent<AddScore>();
		asc.gt = addScore.AddComponent<TextMesh>();
		asc.TRm = new Material();
		asc.combosp = Enumerable.Range(0, 8).Select(i => Pic()).ToArray();
		asc.ComboSp = Go("Combo", addScore).AddComponent<SpriteRenderer>();
		asc.ComboSp.enabled = false;
		addScore.AddComponent<Rigidbody>();
		addScore.AddComponent<TrailRenderer>().enabled = false;
		addScore.AddComponent<ParticleSystem>();
		// Registered under the key that Resources.Load is asked for. The background and effect
		// prefabs below use "BG/BGn" and "Ex/Exn" for n from 0 to 4.
		Engine.AddResource("AddScore", addScore);
		var ex = Enumerable.Range(0, 5).Select(i => Go("Ex" + i, null)).ToArray();
		for (int i = 0; i < 5; i++)
		{
			Engine.AddResource("BG/BG" + i, Go("BG" + i, null).AddComponent<SpriteRenderer>().gameObject);
			// Ex0 is also handed to the star explanation, as its effect prefab.
			ex[i].AddComponent<ParticleSystem>();
			Engine.AddResource("Ex/Ex" + i, ex[i]);
		}
		var compose = Go("Compose", null);
		Spr<tk2dSprite>(compose, Skins[0]);
		// The compose animation has a single clip named "Compose" with one frame, "1c".
		compose.AddComponent<tk2dSpriteAnimator>().clips = new[] { new tk2dSpriteAnimationClip { name = "Compose", frames = new[] { "1c" } } };
		var mapPrefab = Go("Map", null);
		// Board cells carry the "Hexagon" tag. Their collider is Clearance wide, Clearance×0.86
		// high (roughly a hexagon's height-to-width ratio) and centred 0.5 behind the cell.
		mapPrefab.tag = "Hexagon";
		Spr<tk2dSprite>(mapPrefab, Skins[0]);
		Box(mapPrefab, GameManager.Clearance, GameManager.Clearance * 0.86f, 0.5f);
		var map = mapPrefab.AddComponent<Map>();
		// The inner Hex sprite starts inactive.
		map.hex = Spr<tk2dSprite>(Go("Hex", mapPrefab, 0, 0, false), Skins[0]);
		map.Hex_Compose = compose.AddComponent<Compose>();
		var shareCell = Go("Map_share", null);
		Spr<tk2dSprite>(shareCell, Skins[0]);
		// The share card's cell collider sits 3 units in front of it, rather than 0.5 behind like
		// the board cell's.
		Box(shareCell, GameManager.Clearance, GameManager.Clearance * 0.86f, -3);
		var rankRow = Go("RankPlayer", null);
		var rp = rankRow.AddComponent<RankPlayer>();
		// The rank row lays out gender, head, rank, name and score along x. Its RankPlayer is also
		// handed to RankCtrl as the row to copy.
		rp.gender = Spr<tk2dSprite>(Go("Gender", rankRow, -1.2f));
		rp.headim = Img("Head", rankRow, -0.8f);
		rp.rank = Label("Rank", rankRow, -1.8f, 0);
		rp.name = Label("Name", rankRow, 0, 0);
		rp.score = Label("Score", rankRow, 1.8f, 0);

		// the game's objects (inactive until everything is built, as a loading scene)
		var lorvotec = Top("LORVOTEC", typeof(LORVOTEC));
		// Top objects stay inactive until the final activation loop, so their components do not
		// start half-wired.
		var music = Top("MusicCtrl", typeof(MusicCtrl));
		var mc = music.GetComponent<MusicCtrl>();
		mc.Effect = music.AddComponent<AudioSource>();
		mc.BGM = music.AddComponent<AudioSource>();
		mc.BGM.loop = true;
		// Twelve effect clips, two looping background tracks (classic, battle) and one explosion
		// clip. Each clip is one second of silence, made by Clip.
		mc.Clips = Enumerable.Range(0, 12).Select(i => Clip("effect" + i)).ToArray();
		mc.BGMs = new[] { Clip("classic"), Clip("battle") };
		mc.Explode = Clip("explode");
		// The name "UICamera" is what Driver's GameObject.Find looks for. Every screen and overlay
		// is a direct child of this object.
		var cam = Top("UICamera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		var camera = cam.GetComponent<Camera>();
		// An orthographic size of 5.68 shows 11.36 units of height, which is 1136 px at 100 px per
		// unit. Buttons placed at y ±5.2 stay inside that range.
		camera.orthographicSize = 5.68f;
		// Created here, before any Piece or BtnHex2 call reads the field.
		ev = Top("UIEvents", typeof(UIEvents));
		ev.GetComponent<UIEvents>().UICamera = camera;
		var eggs = Top("GameEggsCtrl", typeof(GameEggsCtrl));
		var uim = Top("tk2dUIManager", typeof(tk2dUIManager));
		uim.GetComponent<tk2dUIManager>().UICamera = camera;
		var bi = Top("BI", typeof(BI));
		var ads = Top("AdYuMiManager", typeof(AdYuMiManager));
		ads.AddComponent<AdYuMiEventListener>();
		var gm = Top("GameManager", typeof(GameManager));
		var manager = gm.GetComponent<GameManager>();
		manager.UICamera = camera;
		manager.Icon = Pic();
		manager.MapPrefab = map;
		manager.Skins = Skins;

		// tips, debug panel, tutorial: overlays over the screens
		var tips = Go("Tips", cam, 0, 0, true, 9);
		manager.Tips = tips.AddComponent<TipsCtrl>();
		var tipBoard = Go("Board", tips, 0, 0, false);
		manager.Tips.cg = tipBoard.AddComponent<CanvasGroup>();
		manager.Tips.t = UIText("Text", tipBoard);
		// An empty, inactive panel with nothing wired into it.
		Go("QA", cam, 0, 0, false, 9);
		// The tutorial overlay. TeachCtrl's back, bin and piece-button fields are filled in once
		// the Classic screen exists.
		var teach = Go("Teach", cam, 0, 0, false, 9);
		teach.AddComponent<Animation>();
		var tc = teach.AddComponent<TeachCtrl>();
		tc.Finger = Go("Finger", teach).AddComponent<SpriteRenderer>();
		tc.click = Go("Click", teach).AddComponent<SpriteRenderer>();
		tc.click.gameObject.AddComponent<Animation>();
		tc.t = Label("Text", teach, 0, -1.6f);

		// Login
		var login = Scr(cam, "Login");
		var lc = login.AddComponent<LoginCtrl>();
		var s1 = Go("Style1", login);
		var s2 = Go("Style2", login);
		// Function.SwitchPlatform puts Btn_QQ at LoginBtnPos (1.6, -2.86), or at x 0 alone
		Btn("Btn_QQ", s1, 1.6f, -2.86f, gm, "LoginQQ", "");
		Btn("Btn_WX", s1, -1.6f, -2.86f, gm, "LoginWX", "");
		// Style1 buttons without an explicit down message send "BtnDown"; the QQ and WX buttons
		// pass "" and send only their click message to GameManager.
		Btn("Btn_Guest", s1, 0, -4.2f, login, "LoginGuest");
		Btn("Btn_Start", s2, 0, -2.86f, login, "StartGame");
		Btn("Btn_LoginOut", s2, 0, -4.2f, gm, "OpenReLogin", "");
		lc.BtnStyle = new[] { s1, s2 };
		lc.GuestTip = Go("GuestTip", login);
		// A zero scale hides the guest tip from Driver, both in Show and in Tap (Usable is false),
		// until something scales it up.
		lc.GuestTip.transform.localScale = Vector3.zero;
		Btn("Btn_Enter", lc.GuestTip, 0, -1, login, "EnterGame");

		// Classic
		var classic = Scr(cam, "Classic");
		var cc = classic.AddComponent<ClassicCtrl>();
		cc.HexCircle = Go("HexCircle", classic, 0, 1.5f);
		cc.MapCollection = Go("Map", classic).transform;
		// Btn returns the tk2dUIItem, so .gameObject is needed wherever a GameObject is stored.
		var bin = Btn("Btn_Rubbish", classic, 2.5f, -3.1f, classic, "Btn_Rubbish").gameObject;
		cc.RBAnim = Anim(bin);
		cc.RBicon = Spr<tk2dSprite>(Go("Icon", bin));
		cc.RBObj = new[] { Go("Free", bin), Go("Buy", bin) };
		Data("Num", cc.RBObj[0], D.RubbishNum, 0, -0.5f);
		Label("Price", cc.RBObj[1], 0, -0.5f, "30");
		// The classic piece is placed under the board. It reuses the bin's animation and that
		// animation's two children.
		cc.rh = Piece(classic, -3.1f, false, cc.RBAnim);
		var back = Btn("Btn_back", classic, -2.6f, 4.9f, classic, "Btn_Back").gameObject;
		cc.StarEx = Go("StarEx", classic, 0, 0, false);
		var se = cc.StarEx.AddComponent<StarExplain>();
		se.Ex = ex[0];
		se.ExPos = Go("ExPos", cc.StarEx).transform;
		Btn("Btn_Close", cc.StarEx, 0, -2, classic, "CloseStarE");
		Btn("Btn_Star", classic, -1.2f, 4.9f, classic, "OpenStarE");
		Data("Score", classic, D.CurrentScore, 0, 4.9f);
		Data("Record", classic, D.ClassicRecord, 1.4f, 4.9f);
		Data("Stars", classic, D.CurrentStarNum, -1.2f, 4.4f);
		Data("Coin", classic, D.CoinNum, 2.6f, 4.9f);
		var rb = cc.ResurrectionBoard = Go("ResurrectionBoard", classic, 0, 0, false);
		cc.TRt = Label("Time", rb, 0, 1, "5");
		cc.TRB = Label("Text", rb, 0, 2.2f);
		cc.Circle = Img("Circle", rb, 0, 1);
		Btn("Btn_Resurrection", rb, 0, -1, classic, "Btn_Resurrection");
		Eggs(classic);
		cc.Teach = tc;
		tc.Btn_back = back;
		tc.Btn_Rubbish = bin;
		tc.BtnHex1 = cc.rh.BtnCtrl;
		// The second piece button is a child of the piece and starts inactive. Driver.Rotate taps
		// it instead of BtnCtrl whenever BtnCtrl is inactive and a TeachCtrl instance exists.
		tc.BtnHex2 = Btn("BtnHex2", cc.rh.gameObject, 0, 0, ev, "RandomHexBtnClick2", "").gameObject;
		tc.BtnHex2.SetActive(false);

		// Title (with Matching over it)
		var title = Scr(cam, "Title");
		var tt = title.AddComponent<TitleCtrl>();
		tt.Teach = tc;
		// Each tuple gives a button's name, the TitleCtrl message it sends on click, and its x and
		// y on the Title screen.
		foreach (var (n, m, x, y) in new[] { ("Btn_Classic", "ClassicClick", 0, -1f), ("Btn_Battle", "BattleClick", 0, -2.2f),
			("Btn_Rank", "OpenRank", -2.2f, -4.5f), ("Btn_Skin", "OpenSkin", -0.8f, -4.5f), ("Btn_ShareUrl", "OpenShareUrl", 0.8f, -4.5f),
			("Btn_Shop", "OpenShop", 2.2f, -4.5f), ("Btn_Data", "OpenData", -2.4f, 4.8f), ("Btn_Video", "ShowVideo", 2.4f, 3.6f),
			("Btn_GoPraise", "GoPrise", 2.4f, 2.4f) })
			Btn(n, title, x, y, title, m);
		// Looked up by the name the loop just gave it, because Btn's result is not kept inside the
		// loop.
		tt.Btn_GoPraise = title.transform.Find("Btn_GoPraise").gameObject;
		tt.ShowTrial = Label("ShowTrial", title, -0.8f, -4f, "免费试用").gameObject;
		Data("Head", title, D.HeadImage, -2.4f, 4.8f);
		Data("Gender", title, D.MyGender, -1.8f, 4.8f);
		Data("Name", title, D.MyName, -1, 4.8f);
		Data("Coin", title, D.CoinNum, 1, 4.8f);
		Data("Record", title, D.ClassicRecord, 0, 2);
		Data("Stars", title, D.ClassisStarNum, 0, 1.5f);
		Data("PKScore", title, D.PKScore, 0, 1);
		// The title's gift is a tappable DailyGift. Its LeftTime label is later shared by all
		// three DailyGift components.
		var titleGift = Gift(title, 2.4f, 1.2f, true);
		var titleLeftTime = Label("LeftTime", titleGift.gameObject, 0, -0.5f);
		var mt = Go("Matching", title, 0, 0, false);
		mt.AddComponent<CanvasGroup>();
		var ma = mt.AddComponent<Matching>();
		var sg = Go("Searching", mt);
		ma.CG2 = sg.AddComponent<CanvasGroup>();
		ma.ColorBoard = Img("ColorBoard", sg);
		ma.MatchingTime = UIText("Time", sg, 0, -1);
		ma.MatchingTime2 = UIText("Time2", sg, 0, -1.5f);
		// Matching is given the cancel button's collider rather than the item, so it can enable or
		// disable the tap.
		ma.Btn_Cancel = Btn("Btn_Cancel", sg, 0, -4, mt, "Btn_Close").GetComponent<BoxCollider>();
		var op = Go("Opponent", mt, 0, 2);
		ma.BPHeadIm = Img("Head", op);
		ma.BPInfo = new[] { Label("Age", op, -1, -1), Label("Name", op, 0, -1), Label("City", op, 1, -1) };
		ma.BPGender = Spr<tk2dSprite>(Go("Gender", op, 1, 0));
		var ms = ma.MatchSuccess = Go("MatchSuccess", mt, 0, 0, false);
		ma.BPHeadIm2 = Img("Head", ms, 1.5f, 1);
		ma.BPInfo2 = new[] { Label("Age", ms, 1, 0), Label("Name", ms, 1.5f, 0.5f) };
		ma.BPGender2 = Spr<tk2dSprite>(Go("Gender", ms, 2, 0));
		ma.BPHeadIm3 = Img("Head2", ms, 0, -2);
		ma.BPInfo3 = Label("Name2", ms, 0, -2.6f);
		tt.MatchScene = mt;

		// Battle
		var battle = Scr(cam, "Battle");
		var bc = battle.AddComponent<BattleCtrl>();
		bc.BP = battle.AddComponent<BattlePlayer>();
		bc.MapCollection = Go("Map", battle).transform;
		// The player's corner is bottom-left (-2.2, -4.6) and the opponent's is top-right (2.2,
		// 4.6). The HP bars sit toward the centre on each side.
		var p1 = Go("Player1", battle, -2.2f, -4.6f);
		var p2 = Go("Player2", battle, 2.2f, 4.6f);
		bc.Player1 = p1.transform;
		bc.Player2 = p2.transform;
		bc.P1HeadIm = Img("Head", p1);
		Data("Name", p1, D.MyName, 0, 0.5f);
		bc.T_P1hp = Label("HP", p1, 1, 0);
		bc.T_P2hp = Label("HP", p2, -1, 0);
		bc.HpClipped1 = new[] { Spr<tk2dClippedSprite>(Go("Bar", p1, 1, -0.3f)), Spr<tk2dClippedSprite>(Go("BarBack", p1, 1, -0.3f)) };
		bc.HpClipped2 = new[] { Spr<tk2dClippedSprite>(Go("Bar", p2, -1, -0.3f)), Spr<tk2dClippedSprite>(Go("BarBack", p2, -1, -0.3f)) };
		Data("Score", p1, D.CurrentScore, 1, 0.5f);
		Data("Score", p2, D.OpponentScore, -1, 0.5f);
		var bbin = Btn("Btn_Rubbish", battle, 2.5f, -3.6f, battle, "Btn_Rubbish").gameObject;
		bc.NeedGold = Label("NeedGold", bbin, 0, -0.5f);
		// Two pieces share one bin animation. The player's sits at y -3.6, and the opponent's at y
		// 3.6 is built with opponent true, so it gets a collider but no tk2dUIItem and Driver
		// cannot drag it.
		bc.rh = Piece(battle, -3.6f, false, Anim(bbin));
		bc.rh2 = Piece(battle, 3.6f, true, bc.rh.RubbishAnim);
		bc.HexCircle = Go("HexCircle", battle);
		bc.HexCircle2 = Go("HexCircle2", battle);
		bc.TLCT = Label("ConnectTime", battle, -2.2f, -3.9f);
		bc.T_lefttime = Label("LeftTime", battle, -2.3f, -3.73f);
		// A zero y scale makes this label fail Driver.Shown, so Show leaves it out until its scale
		// is restored.
		bc.T_lefttime.transform.localScale = new Vector3(1, 0, 1);
		Data("Coin", battle, D.CoinNum, 0, 5.2f);
		Btn("Btn_Back", battle, -2.6f, 5.2f, battle, "Btn_Back");
		Eggs(battle);

		// Finish: the share card (Classic) and the result board (Battle)
		var finish = Scr(cam, "Finish");
		var fc = finish.AddComponent<FinishCtrl>();
		fc.board = Go("Board", finish);
		fc.tm = Label("Text", finish, 0, 0);
		fc.cover = Go("Cover", finish);
		fc.cover.AddComponent<MeshRenderer>();
		// At y 20 the share card is far outside the camera's ±5.68 view. Its own inactive Camera
		// is wired in below.
		var share = Go("Share", finish, 0, 20, false);
		var sc = share.AddComponent<ShareCtrl>();
		sc.MapPrefab = shareCell.AddComponent<Map_share>();
		sc.MapBoard = Go("Board", share).transform;
		sc.QRcode = Go("QRcode", share);
		sc.NewRecord = Label("NewRecord", share, 0, 4, "新纪录").gameObject;
		Data("Score", share, D.CurrentScore, 0, 4.6f);
		sc.Reward = Go("Reward", share, 1.5f, -3.2f);
		sc.ShareGold = UIText("Gold", sc.Reward);
		sc.c = Go("Camera", share, 0, 0, false).AddComponent<Camera>();
		sc.Btn = Go("Btn", share, 0, 0, false);
		Btn("Btn_Share", sc.Btn, 0, -3.2f, share, "Share");
		Btn("Btn_Resurrection", sc.Btn, 0, -2.2f, finish, "Resurrection");
		Btn("Btn_ReStart", sc.Btn, -1.6f, -4.4f, finish, "ReStart");
		Btn("Btn_Back", sc.Btn, 1.6f, -4.4f, finish, "Btn_Back");
		fc.ShareTexture = sc;
		// The result board for Battle starts inactive, with Board2 hidden. Success and Fail are
		// labels on Board1.
		var bb = Go("BattleBoard", finish, 0, 0, false);
		var bbc = bb.AddComponent<BattleBoard>();
		var b1 = bbc.Board1 = Go("Board1", bb);
		bbc.Board2 = Go("Board2", bb, 0, 0, false);
		bbc.Success = Label("Success", b1, 0, 3.5f, "胜利").gameObject;
		bbc.Fail = Label("Fail", b1, 0, 3.5f, "失败").gameObject;
		bbc.Arrow = Spr<tk2dSprite>(Go("Arrow", b1, -0.6f, 2.5f));
		bbc.Trsocre = Label("PKChange", b1, 0, 2.5f);
		Data("PKScore", b1, D.PKScore, 0, 1.8f);
		Data("PKRank", b1, D.PKRank, 0, 1.2f);
		Data("PKWinCount", b1, D.PKWinCount, 0, 0.6f);
		bbc.Tips = Label("Tips", b1, 0, -0.4f);
		bbc.EFSuccess = Go("EFSuccess", b1).transform;
		bbc.EFFail = Go("EFFail", b1).transform;
		bbc.Reward = Go("Reward", b1, 1.5f, -2.2f);
		bbc.ShareGold = UIText("Gold", bbc.Reward);
		bbc.Btn_WatchAdv = Btn("Btn_WatchAdv", b1, 0, -1.2f, bb, "WatchAdv").gameObject;
		bbc.TWatchAdv = Label("Text", bbc.Btn_WatchAdv);
		Btn("Btn_Share", b1, 0, -2.2f, bb, "Share");
		Btn("Btn_Again", b1, -1.6f, -4.4f, finish, "Btn_Again");
		Btn("Btn_Back", b1, 1.6f, -4.4f, finish, "Btn_Back");
		fc.BattleBoard = bb;

		// Shop
		var shop = Scr(cam, "Shop");
		var shc = shop.AddComponent<ShopCtrl>();
		var sb = shc.board = Go("board", shop);
		// The shop board starts at zero scale, so its buttons are not tappable until it is scaled
		// up.
		sb.transform.localScale = Vector3.zero;
		int k = 0;
		// The five buttons are named by price and stacked 1.1 apart: y 2.4, 1.3, 0.2, -0.9 and
		// -2.0. Every one of them sends "Btn_Buy".
		foreach (var price in new[] { "6", "12", "18", "30", "98" }) Btn(price, sb, 0, 2.4f - 1.1f * k++, shop, "Btn_Buy");
		Btn("Btn_Close", sb, 2.6f, 4.4f, shop, "Close");
		Data("Coin", sb, D.CoinNum, 0, 4.4f);
		var shopGift = Gift(sb, -2.2f, 4.4f, true);
		var shopLeftTime = Label("LeftTime", shopGift.gameObject, 0, -0.5f);
		// The shop's gift starts inactive. ShopCtrl gets both gifts, the title's first.
		shopGift.gameObject.SetActive(false);
		shc.Bt_Gift = new[] { titleGift, shopGift };
		shc.tip = Go("tip", shop, 0, 0, false);
		Label("Text", shc.tip, 0, 1, "请使用微信登录后购买");
		Btn("Btn_Yes", shc.tip, 0, -1, shop, "Yes");

		// Rank
		var rank = Scr(cam, "Rank");
		var rc = rank.AddComponent<RankCtrl>();
		var scroll = Go("Scroll", rank, 0, 3.5f);
		rc.ull = scroll.AddComponent<tk2dUIScrollableArea>();
		var content = rc.ull.contentContainer = Go("Content", scroll);
		// The scroll content is scaled eight times in x and y.
		content.transform.localScale = new Vector3(8, 8, 1);
		rc.ClassicContent = Go("Classic", content).transform;
		rc.BattleContent = Go("Battle", content).transform;
		rc.rp = rp;
		rc.MyRank = Label("MyRank", rank, -1, -4.4f);
		rc.MyScore = Label("MyScore", rank, 1, -4.4f);
		// The tab buttons also carry a sprite, which RankCtrl holds through Btn_showC and
		// Btn_showB.
		rc.Btn_showC = Spr<tk2dSprite>(Btn("Btn_ShowClassic", rank, -1.6f, 4.5f, rank, "ShowClassicRank").gameObject);
		rc.Btn_showB = Spr<tk2dSprite>(Btn("Btn_ShowBattle", rank, 1.6f, 4.5f, rank, "ShowBattleRank").gameObject);
		Btn("Btn_ShowWins", rank, 1.6f, 3.9f, rank, "ShowBattleRank2");
		Btn("Btn_Close", rank, 2.7f, 5.1f, rank, "Close");
		rc.choose = Go("Choose", rank, -1.6f, 4.5f).transform;

		// Skin
		var skin = Scr(cam, "Skin");
		var skc = skin.AddComponent<SkinCtrl>();
		var st = skc.Title = Go("Title", skin, 5, 3.5f);
		skc.title1 = Label("Name", st);
		skc.title2 = Label("Pinyin", st, 0, -0.8f);
		skc.uimask = Go("Mask", st).AddComponent<tk2dUIMask>();
		var icons = Go("Icons", skin, 0, -2);
		skc.SkinIcon = Enumerable.Range(0, 5).Select(i =>
		{
			// Five icons named "0" to "4" at x -2.4, -1.2, 0, 1.2 and 2.4. Each one's Sign child
			// is tagged with the SkinType of the same index.
			var ic = Btn("" + i, icons, -2.4f + 1.2f * i, 0, skin, "Btn_ShowSkin").gameObject;
			Spr<tk2dSprite>(Go("Sign", ic, 0.3f, 0.3f)).gameObject.AddComponent<SkinSign>().st = (SkinCtrl.SkinType)i;
			return ic;
		}).ToArray();
		skc.SkinBG = Enumerable.Range(0, 5).Select(i => Pic()).ToArray();
		skc.ShowBG = Go("BG", skin).AddComponent<SpriteRenderer>();
		var bs = Btn("Btn_Skin", skin, 0, -3.5f, skin, "Btn_Skin").gameObject;
		skc.Btn_title = Label("Text", bs);
		skc.NeedGold = Label("NeedGold", bs, 0, -0.5f);
		skc.TrialTime = Label("TrialTime", bs, 0, -0.5f);
		skc.choose = Go("Choose", skin).transform;
		skc.use = Go("Use", skin).transform;
		Btn("Btn_Close", skin, -2.6f, 5, skin, "Close");
		Btn("Btn_ShareUrl", skin, 2.4f, -4.6f, skin, "OpenShareUrl");
		Data("Coin", skin, D.CoinNum, 2, 5);

		// DataScene: the profile, found by path as "PlayerData"
		var pd = Scr(cam, "PlayerData");
		var ds = pd.AddComponent<DataScene>();
		var pb1 = ds.Board1 = Go("Board1", pd, 0, 0, false);
		Data("Name", pb1, D.MyName, 0, 1);
		Btn("Btn_QQ", pb1, 1, -1.11f, gm, "LoginQQ", "");
		Btn("Btn_WX", pb1, -1, -1.11f, gm, "LoginWX", "");
		Btn("Btn_Close", pb1, 2.4f, 2.4f, pd, "Close");
		var pb2 = ds.Board2 = Go("Board2", pd, 0, 0, false);
		Data("Head", pb2, D.HeadImage, -1.8f, 3);
		var bg = Btn("Btn_Gender", pb2, -0.6f, 3, pd, "ChangeGender").gameObject;
		ds.Btn_Gender = Spr<tk2dSprite>(bg);
		// The gender button also shows MyGender through CheckData, using its own sprite.
		bg.AddComponent<CheckData>().id = D.MyGender;
		// name and age show in their fields, which DataScene makes editable in EditorMode only
		ds.NameMask = Go("NameMask", pb2).AddComponent<Mask>();
		ds.EditorName = Input("Name", pb2, 0.6f, 3, pd, "NameEditorEnd");
		ds.EditorAge = Input("Age", pb2, 0.6f, 2.4f, pd, "AgeEditorEnd");
		// The age field accepts digits only, at most 3 characters.
		ds.EditorAge.contentType = InputField.ContentType.IntegerNumber;
		ds.EditorAge.characterLimit = 3;
		// The edit and confirm buttons sit at the same spot in two mode groups. The EditorMode
		// group starts inactive, so only one of the two is shown at a time.
		Btn("Btn_Edit", ds.CommonMode = Go("CommonMode", pb2), 2, 3, pd, "EditorClick");
		Btn("Btn_Check", ds.EditorMode = Go("EditorMode", pb2, 0, 0, false), 2, 3, pd, "CheckClick");
		Data("City", pb2, D.MyCity, 0.6f, 1.8f);
		Data("Record", pb2, D.ClassicRecord, 0, 1);
		Data("Rank", pb2, D.ClassicRank, 0, 0.4f);
		Data("PKScore", pb2, D.PKScore, 0, -0.2f);
		Data("PKRank", pb2, D.PKRank, 0, -0.8f);
		Data("PKWinCount", pb2, D.PKWinCount, 0, -1.4f);
		Btn("Btn_Close", pb2, 2.4f, 4, pd, "Close");

		// ShareUrl: the invite page
		var su = Scr(cam, "ShareUrl");
		var suc = su.AddComponent<ShareUrl>();
		var sub = Go("board", su);
		sub.transform.localScale = Vector3.zero;
		suc.board = Spr<tk2dSprite>(sub);
		suc.Line = Go("Line", sub, -1.72f, 3).transform;
		Btn("Btn_Page1", sub, -1.72f, 3.5f, su, "ShowPage1");
		Btn("Btn_Page2", sub, 0, 3.5f, su, "ShowPage2");
		Btn("Btn_Close", sub, 2.6f, 4.4f, su, "Close");
		var pg1 = Go("Page1", sub);
		suc.MyID = Label("MyID", pg1, 0, 2.4f);
		suc.Turl = Label("Url", pg1, 0, 1.8f);
		suc.Tsharegold = Label("ShareGold", pg1, -1, 1);
		suc.Tsharetotalgold = Label("ShareTotalGold", pg1, 1, 1);
		Btn("Btn_Copy", pg1, -1, -1, su, "Copy");
		Btn("Btn_Share", pg1, 1, -1, su, "Share");
		var pg2 = Go("Page2", sub);
		suc.Tsharenum = Label("ShareNum", pg2, -1, 2.4f);
		suc.Tsharereward = Label("ShareReward", pg2, 1, 2.4f);
		// Typing into this field goes through EndEdit, which sends "EditorTargetID" to the
		// ShareUrl screen.
		suc.InputTargetID = Input("TargetID", pg2, 0, 1, su, "EditorTargetID");
		var gr = Btn("Btn_GetReward", pg2, 0, -0.2f, su, "Btn_RewardClick");
		// ShareUrl keeps the reward button's collider so it can switch the tap on or off.
		suc.Btn_GetReward = gr.GetComponent<BoxCollider>();
		suc.TGetReward = Label("Text", gr.gameObject);
		suc.Page = new[] { pg1, pg2 };

		// GiftDetail: found by path
		var gd = Scr(cam, "GiftDetail");
		gd.AddComponent<GiftDetailCtrl>();
		// The tips live under a Canvas child. The gift here is built without a button, and the Get
		// and Close buttons send their messages to that gift's object.
		var gt = Go("Tips", Go("Canvas", gd));
		Label("num_t", Go("coin", gt, 0, 0.5f));
		Label("tip_t", gt, 0, -0.5f);
		var gift = Gift(gt, 0, 1.5f, false).gameObject;
		Btn("Btn_Get", gt, 0, -1.5f, gift, "GetGiftBtn");
		Btn("Btn_Close", gt, 2.2f, 2.2f, gift, "Close");

		// VersionInfo: the battle-rank reward
		var vi = Scr(cam, "VersionInfo");
		var vc = vi.AddComponent<VersionCtrl>();
		vc.Board = Go("Board", vi);
		// Scaled to 0.1 rather than zero, so Driver still counts its buttons as shown whenever the
		// screen is active.
		vc.Board.transform.localScale = Vector3.one * 0.1f;
		vc.T_Rank = Label("Rank", vc.Board, 0, 1);
		vc.T_Glod = Label("Gold", vc.Board, 0, 0);
		// Both buttons send "Btn_Down" instead of the default "BtnDown".
		Btn("Btn_GetReward", vc.Board, 0, -1.2f, vi, "Btn_GetReward", "Btn_Down");
		Btn("Btn_Close", vc.Board, 2.2f, 2, vi, "Btn_Close", "Btn_Down");

		// dialogs
		var sy = Scr(cam, "SyncTipCtrl");
		var syc = sy.AddComponent<SyncTipCtrl>();
		// Dialog returns the zero-scaled board. The sync text label is added to it afterwards.
		syc.tipboard = Dialog(sy, "Btn_Yes", "Yes", "Btn_No", "No");
		syc.tip_t = Label("Text", syc.tipboard, 0, 1);
		var exit = Scr(cam, "Exit");
		exit.AddComponent<ExitCtrl>().tipboard = Dialog(exit, "Btn_Exit", "Exit", "Btn_Cancel", "Cancel");
		var rl = Scr(cam, "ReLogin");
		rl.AddComponent<ReLoginCtrl>().tipboard = Dialog(rl, "Btn_Exit", "Exit", "Btn_Cancel", "Cancel");

		// All three DailyGift components write to the same two countdown labels, the title's and
		// the shop's.
		foreach (var dg in new[] { titleGift, shopGift, gift.GetComponent<DailyGift>() }) { dg.LeftTime = titleLeftTime; dg.shopLeftTime = shopLeftTime; }
		// Scenes is indexed by SceneName order, and Driver.Show sorts screens by that index. Each
		// enum name must match a camera child; only DataScene maps to a different child,
		// "PlayerData".
		manager.Scenes = System.Enum.GetNames(typeof(GameManager.SceneName)).Select(n => cam.transform.Find(n == "DataScene" ? "PlayerData" : n).gameObject).ToArray();

		// Activated last and in this order, with GameManager last, once every screen, prefab and
		// reference is in place.
		foreach (var top in new[] { lorvotec, music, bi, ads, eggs, uim, ev, cam, gm }) top.SetActive(true);
		return cam;
	}

	// The analytics sample scene instead of the game: TDMSample's IMGUI buttons, MyTest's BI hotkeys
	// and the BI object they report through.
	public static void BuildSample()
	{
		// Each object is named after its type and made active at once, with no camera or screens.
		// Driver.Show then has only the IMGUI buttons and labels to report.
		foreach (var t in new[] { typeof(BI), typeof(TDMSample), typeof(MyTest) }) Top(t.Name, t).SetActive(true);
	}

	// ---- helpers ----
	static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, bool on = true, float z = 0)
	{
		// A null parent makes the object a prefab through Engine.MakePrefab instead of a scene
		// child. This includes the art collections made by Art.
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform, false);
		else Engine.MakePrefab(g);
		// Set after SetParent with worldPositionStays false, so x, y and z are relative to the
		// parent.
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(on);
		return g;
	}
	/// <summary>
	/// The object is deactivated before AddComponent, so the component does not start until the
	/// caller activates the object.
	/// </summary>
	static GameObject Top(string name, System.Type t)
	{
		var g = new GameObject(name);
		g.SetActive(false);
		g.AddComponent(t);
		return g;
	}
	/// <summary>
	/// Every screen is an inactive camera child at z 10, behind the z-9 overlays.
	/// </summary>
	static GameObject Scr(GameObject cam, string name) => Go(name, cam, 0, 0, false, 10);
	static tk2dSpriteCollectionData Art(string name, string[] names)
	{
		var c = Go(name, null).AddComponent<tk2dSpriteCollectionData>();
		c.spriteNames = names;
		return c;
	}
	static Sprite Pic() => Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
	/// <summary>
	/// 44100 samples at 44100 Hz on one channel, which is one second long.
	/// </summary>
	static AudioClip Clip(string n) => AudioClip.Create(n, 44100, 1, 44100, false);
	static T Spr<T>(GameObject g, tk2dSpriteCollectionData c = null) where T : tk2dBaseSprite
	{
		// The MeshRenderer goes on before the sprite. Passing no collection means UIArt.
		g.AddComponent<MeshRenderer>();
		var s = g.AddComponent<T>();
		s.Collection = c ?? UIArt;
		return s;
	}
	static void Box(GameObject g, float w, float h, float z)
	{
		var b = g.AddComponent<BoxCollider>();
		// A thin box, 0.2 deep. w and h are world units.
		b.size = new Vector3(w, h, 0.2f);
		b.center = new Vector3(0, 0, z);
	}
	static TextMesh Label(string n, GameObject p, float x = 0, float y = 0, string text = "")
	{
		var m = Go(n, p, x, y).AddComponent<TextMesh>();
		// Labels default to empty text, and Driver's Texts skips empty strings, so an empty label
		// does not appear in Show.
		m.text = text;
		return m;
	}
	static Text UIText(string n, GameObject p, float x = 0, float y = 0) => Go(n, p, x, y).AddComponent<Text>();
	static Image Img(string n, GameObject p, float x = 0, float y = 0) => Go(n, p, x, y).AddComponent<Image>();
	static InputField Input(string n, GameObject p, float x, float y, GameObject target, string method)
	{
		var g = Go(n, p, x, y);
		// EndEdit sits on the same object as the InputField, which is where Driver.Type looks for
		// it before sending the typed text to the target's method.
		var e = g.AddComponent<EndEdit>();
		e.target = target;
		e.method = method;
		return g.AddComponent<InputField>();
	}
	// A label bound to a GameManager value (CheckData).
	static GameObject Data(string n, GameObject p, D id, float x, float y)
	{
		var g = Go(n, p, x, y);
		// Head images use an Image and gender uses a sprite; every other value is shown as a
		// TextMesh.
		if (id == D.HeadImage) g.AddComponent<Image>();
		else if (id == D.MyGender) Spr<tk2dSprite>(g);
		else g.AddComponent<TextMesh>();
		g.AddComponent<CheckData>().id = id;
		return g;
	}
	// A button in front of the board (z -2) so the tiles' rays never meet it.
	static tk2dUIItem Btn(string n, GameObject p, float x, float y, GameObject target, string click, string down = "BtnDown", string up = "")
	{
		// The collider is 1 by 0.6 units, which is 100 by 60 px.
		var g = Go(n, p, x, y, true, -2);
		Box(g, 1, 0.6f, 0);
		return Button(g, target, click, down, up);
	}
	static tk2dUIItem Button(GameObject g, GameObject target, string click, string down, string up = "")
	{
		// A single tk2dUIItem sends the click, down and up messages to one target. An empty name
		// sends nothing for that event.
		var b = g.AddComponent<tk2dUIItem>();
		b.sendMessageTarget = target;
		b.SendMessageOnClickMethodName = click;
		b.SendMessageOnDownMethodName = down;
		b.SendMessageOnUpMethodName = up;
		return b;
	}
	static GameObject Dialog(GameObject s, string yes, string yesMsg, string no, string noMsg)
	{
		var b = Go("tipboard", s);
		// Hidden at zero scale, with yes on the left at x -1.2 and no on the right at x 1.2. Both
		// send their messages to the dialog's screen.
		b.transform.localScale = Vector3.zero;
		Btn(yes, b, -1.2f, -1, s, yesMsg);
		Btn(no, b, 1.2f, -1, s, noMsg);
		return b;
	}
	// The bin's animation (the hint that nothing fits) with its lid and can.
	static GameObject Anim(GameObject bin)
	{
		var a = Go("RBAnim", bin);
		a.AddComponent<Animation>();
		// The children's order matters: Piece reads child 0 as rubbish1 (Lid) and child 1 as
		// rubbish2 (Can).
		Go("Lid", a);
		Go("Can", a);
		return a;
	}
	static DailyGift Gift(GameObject p, float x, float y, bool button)
	{
		var g = Go(button ? "DailyGift" : "Gift", p, x, y, true, -2);
		// Only the tappable gift gets a 1 by 1 collider and a button that sends "GetDailyGift" to
		// itself; the GiftDetail gift has neither.
		if (button) { Box(g, 1, 1, 0); Button(g, g, "GetDailyGift", "BtnDown"); }
		Spr<tk2dSprite>(g);
		// Two UIArt frames, "0" and "1", at 10 fps, so each frame shows for 0.1 s.
		g.AddComponent<tk2dSpriteAnimator>().clips = new[] { new tk2dSpriteAnimationClip { name = "Gift", frames = new[] { "0", "1" }, fps = 10 } };
		return g.AddComponent<DailyGift>();
	}
	// A piece: two tiles, the button that drags and turns it (UIEvents' messages), the light of a pair.
	static RandomHex Piece(GameObject p, float y, bool opponent, GameObject anim)
	{
		// The piece starts inactive. The opponent's piece is named RandomHex2.
		var g = Go(opponent ? "RandomHex2" : "RandomHex", p, 0, y, false);
		var r = g.AddComponent<RandomHex>();
		r.bo_Opponent = opponent;
		r.Hex_Light = Go("Light", g, 0, 0, false);
		r.mHex = Enumerable.Range(0, 2).Select(i =>
		{
			var h = Go("Hex" + i, g);
			// Tiles start at zero scale. Driver reports "none" for the piece until the first tile
			// is scaled up.
			h.transform.localScale = Vector3.zero;
			Spr<tk2dSprite>(h, Skins[0]);
			return h.AddComponent<Hexagon>();
		}).ToArray();
		// The drag button sits 2 units in front of the tiles, with a 1.4 by 1.4 box that covers
		// both.
		var b = r.BtnCtrl = Go("Btn", g, 0, 0, true, -2);
		Box(b, 1.4f, 1.4f, 0);
		if (!opponent) Button(b, ev, "RandomHexBtnClick", "RandomHexBtnDown", "RandomHexBtnUp");
		r.RubbishAnim = anim;
		r.rubbish1 = anim.transform.GetChild(0).gameObject;
		r.rubbish2 = anim.transform.GetChild(1).gameObject;
		return r;
	}
	static void Eggs(GameObject s)
	{
		var e = Go("Eggs", s, 0, 1.5f);
		for (int i = 0; i < 4; i++)
		{
			var g = Go(((EggsEnum)i).ToString(), e);
			// Egg 0 has no particle system, so Driver.Show judges whether it is playing by its
			// iTween count instead.
			if (i > 0) g.AddComponent<ParticleSystem>();
			g.AddComponent<GameEggs>().ID = i;
		}
	}
}
