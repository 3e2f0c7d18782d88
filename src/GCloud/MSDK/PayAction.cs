namespace GCloud.MSDK {
	/// <summary>
	/// Members of PayAction are powers of two, so they can be combined as flags; value 8 follows 4,
	/// skipping nothing, but 3 and others are unused.
	/// </summary>
	public enum PayPluginName {
        Midas = 1,
	}

    /// <summary>
    /// 支付动作
    /// </summary>
    public enum PayAction {
        //购买金币 购买游戏币
        BuyGameCoin = 1,

        //购买月卡 购买月卡
        BuyMounthCard = 2,

        //打开道友市场商城
        LaunchMPMall = 4,

        //打开道友市场物品
        LaunchMPItem = 8,

        //购买月（长期）
        BuyMonth = 16,

        //购买物品
        BuyGoods = 32,
    }
}
