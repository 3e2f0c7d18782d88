/// <summary>
/// Tip ids in the order of TipsCtrl.SetText's switch (the value is what SetText(int) receives).
/// </summary>
public enum TipName
{
	参与活动已复制, 获得金币奖励, 无法领取更多礼物, 无可播放的视频, 金币不足, 无互联网连接, 网络状态不佳请稍后再试,
	本次游戏已全部使用完, 请与对手友好游戏, 重新连接成功, 连接中断已断开, 对方先手, 己方先手, 对方退出, 取得垃圾筒皮肤,
	请输入正确的ID, 补偿金币, 授权失败, 正在登录, 发送失败, 验证失败刷新页面, 新手教程获得金币, 获取担惊受怕补偿金币,
	无互动, VIDEOFINISH, PAYFAIL
}

/// <summary>
/// Tip ids under the names the shop and share screens use; each equals a TipName value.
/// </summary>
public static class Tip_type
{
	public const int CopySucess = (int)TipName.参与活动已复制;
	public const int GetGold = (int)TipName.获得金币奖励;
	public const int BuyGold = (int)TipName.获得金币奖励;
	public const int UnableGetGold = (int)TipName.无法领取更多礼物;
	public const int NetWorkIncConnect = (int)TipName.无互联网连接;
}
