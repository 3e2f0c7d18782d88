/*
 * Shows one short fading message at a time, picked by a TipName id and optionally filled with a
 * number. A new id replaces any tip in progress by stopping its tweens and restarting the fade,
 * while the same id arriving while it is still on screen is ignored. Two value tweens drive the
 * canvas group's alpha: a 0.3 s fade-in, then after a 1.2 s delay a 0.8 s fade-out, so a tip lasts
 * about 2 s before the panel is hidden and the id reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 控制各种提示的显示与隐藏
/// </summary>
public class TipsCtrl : MonoBehaviour
{
	public Text t;
    public CanvasGroup cg;

	// 这个变量用来避免已经在播放tip动画的时候要显示另一个tip
	private int CurrentID = -1;

	// 显示tips
	public void SetText(int id, int num = 0)
	{
		// 无网络提示不在登录界面显示（在点亮提示框之前返回）
		if (id == (int)TipName.无互联网连接 && GameManager.SceneList.Contains(GameManager.SceneName.Login)) return;
		// Repeats of the id on screen are dropped until cgFade2 resets CurrentID to -1.
		if (CurrentID != id)
		{
			cg.gameObject.SetActive(true);
			CurrentID = id;
			TipName tName = (TipName)id;
			// Stops both fades of the previous tip; otherwise its fade-out could hide the new text
			// early.
			iTween.Stop(gameObject);
			// An id with no case keeps the previous text; num is read only by the two gold-amount
			// cases.
			switch (tName)
			{
				case TipName.参与活动已复制:
					t.text = "已复制";
					break;
				case TipName.获得金币奖励:
					t.text = "恭喜您获得了" + num + "金币！";
					break;
				case TipName.无法领取更多礼物:
					t.text = "无法领取更多礼物，记得明天继续哦！";
					break;
				case TipName.无可播放的视频:
					t.text = "暂无视频可观看，请稍后再试";
					break;
				case TipName.金币不足:
					t.text = "对不起，您的金币不足！";
					break;
				case TipName.无互联网连接:
					t.text = "亲！请检查您的网络";
					break;
				case TipName.网络状态不佳请稍后再试:
					if (LORVOTEC.IsGuest()) t.text = "亲！请检查您的网络!";
					else t.text = "服务器未响应，请稍后尝试";
					break;
				case TipName.本次游戏已全部使用完:
					t.text = "本次游戏已全部使用完";
					break;

				case TipName.请与对手友好游戏:
					t.text = "祝您游戏愉快！";
					break;
				case TipName.重新连接成功:
					t.text = "您已重新连接网络";
					break;
				case TipName.连接中断已断开:
					t.text = "本回合超时，扣除20血量";
					break;
				case TipName.对方先手:
					t.text = "对方先手";
					break;
				case TipName.己方先手:
					t.text = "己方先手";
					break;
				case TipName.对方退出:
					t.text = "您的对手退出了游戏";
					break;
				case TipName.取得垃圾筒皮肤:
					t.text = "恭喜您获得了垃圾桶";
					break;
				case TipName.请输入正确的ID:
					t.text = "请输入正确的ID";
					break;
				case TipName.补偿金币: t.text = "正在为您准备金币，请稍后查收！"; break;
				case TipName.授权失败: t.text = "登录授权失败"; break;
				case TipName.正在登录:t.text = "授权成功";
					break;
				case TipName.发送失败: t.text = "您输入的内容含有敏感词汇"; break;
				case TipName.验证失败刷新页面: t.text = "授权过期，需要重新授权登录"; break;
				case TipName.新手教程获得金币: t.text = "恭喜你完成新手教程，获得100金币\n祝您游戏愉快！"; break;
				case TipName.获取担惊受怕补偿金币: t.text = "获得未充值到账的" + num + "金币！"; break;
				case TipName.无互动:
					t.text = "联网状态才能领取奖励!";
					break;
				case TipName.VIDEOFINISH: t.text = "明天继续领取金币！不见不散哦！"; break;
				case TipName.PAYFAIL: t.text = "支付失败！"; break;
			}
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "easetype", iTween.EaseType.linear,
																	"onupdate", "cgFade"));
			// Starts together with the fade-in but waits 1.2 s, by which time the 0.3 s fade-in is
			// long finished.
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "delay", 1.2f, "time", 0.8f, "easetype", iTween.EaseType.linear,
																	"onupdate", "cgFade2"));
		}
	}
    private void cgFade(float value)
    {
        cg.alpha = value;
    }
    private void cgFade2(float value)
    {
        cg.alpha = value;

		// Only the fade-out's final value hides the panel and frees CurrentID for the next tip.
		if (value == 0)
		{
			cg.gameObject.SetActive(false);
			CurrentID = -1;
		}
    }
}
