namespace TDM {
  /// <summary>
  /// Shared entry point for reporting; callers use the static Instance instead of constructing one.
  /// </summary>
  public abstract class ITDataMaster {
    /// <summary>
    /// 生成的UID
    /// </summary>
    public abstract string GetTDMUID();

	/// <summary>
    /// 设置日志等级，如果等级低于所设置的等级，日志将不会被打印
    /// </summary>
    /// <param name="level">注册级别代码</param>
    public abstract void SetLogLevel(TLogPriority level);

	/// <summary>
	/// 设置用户信息
	/// </summary>
	/// <param name="info">设置的用户信息</param>
    public abstract void SetUserInfo(UserInfo info);
    
	/// <summary>
	/// 调用事件上报系统,此处只传入eventName
	/// 在对应游戏客户点点击/触发事件时调用,建议单个游戏事件和一项玩家进度的完成由调用一次ReportEvent
	/// </summary>
	/// <param name="eventName">标志具体游戏行为/完成相关事项,例如清除魔王等</param> 
	/// <param name="eventInfo">当前事件的一些额外信息</param>
    public abstract void ReportEvent(string eventName, CustomInfo eventInfo);

    /// <summary>
    /// 用户登录游戏时请求上报
    /// </summary>
    /// <param name="info">登录用户信息</param>
    public abstract void ReportLogin(UserInfo info);

	/// <summary>
    /// 用户登出游戏时请求上报
    /// </summary>
    public abstract void ReportLogout();

    /// <summary>
    /// 报告用户充值消费情况
    /// </summary>
    /// <param name="orderID">用户发起的充值订单ID</param>
    /// <param name="itemID">通过充值订单买到的物品ID(如届时生成,不是直接购买物品或货币,需要确认关联关系和上报顺序)</param>
    /// <param name="itemAmount">通过充值订单买到的物品ID数额(如届时生成,同上)</param>
    /// <param name="itemSum">最终通过充值订单购买物品总额(如届时生成,同上)</param>
    /// <param name="payChannel">充值渠道</param>
    /// <param name="expense">充值金额</param>
    /// <param name="currencyType">充值币种</param>
    /// <param name="scene">系统当前场景</param>
    public abstract void ReportPay(string orderID
    	, string itemID, int itemAmount, int itemSum
    	, int payChannel, double expense, string currencyType
    	, string scene);

    /// <summary>
    /// 报告用户在游戏内购物行为
    /// </summary>
    /// <param name="itemID">购买的物品ID</param>
    /// <param name="itemAmount">购买的物品数量</param>
    /// <param name="itemSum">购物后物品总数</param>
    /// <param name="sourceItem">花费的物品ID(期望为消费游戏币)</param>
    /// <param name="sourceAmount">花费的物品ID数量</param>
    /// <param name="sourceRemain">花费物品ID剩余数量</param>
    /// <param name="scene">系统当前场景</param>
    public abstract void ReportBuy(string itemID, int itemAmount, int itemSum
    	, string sourceItem, int sourceAmount, int sourceRemain
    	, string scene);

    /// <summary>
    /// 报告玩家消费行为
    /// 与ReportBuy的不同之处在于，没有明确物品的数量关系，
    /// 属于玩家通过一定代价的通过主动行为获得利益的行为
    /// </summary>
    /// <param name="itemID">消费的物品ID(消费虚拟币ID)</param>
    /// <param name="itemAmount">消费的物品数量</param>
    /// <param name="itemRemain">消费物品ID剩余数量</param>
    /// <param name="scene">系统当前场景</param>
    public abstract void ReportConsume(string itemID, int itemAmount, int itemRemain , string scene);

    /// <summary>
    /// 报告玩家系统/游戏赠送物品获得
    /// 属于玩家内部可通过完成任务或被动的得到的系统奖励
    /// </summary>
    /// <param name="itemID">获得的物品ID</param>
    /// <param name="itemAmount">获得的物品数量</param>
    /// <param name="itemSum">获得的物品总数</param>
    /// <param name="scene">系统当前场景</param>
    public abstract void ReportReward(string itemID, int itemAmount, int itemSum , string scene);

    /// <summary>
    /// 报告玩家等级提升
    /// </summary>
    /// <param name="level">玩家升级到的等级</param>
    /// <param name="scene">系统当前场景</param>
    public abstract void ReportUpgrade(int level , string scene);

    /// <summary>
    /// 开始任务，用于制作多步骤任务
    /// </summary>
    /// <param name="taskID">任务ID</param>
    public abstract void TaskBegin(string taskID);
    /// <summary>
    /// 任务结束，用于制作多步骤任务
    /// </summary>
    /// <param name="taskID">任务ID</param>
    /// <param name="result">任务完成情况</param>
    /// <param name="extendInfo">任务额外信息</param>
    public abstract void TaskEnd(string taskID, bool result, string extendInfo = "");

    //static property
    public static readonly ITDataMaster Instance = new TDataMaster();

    /// <summary>
    /// Protected so only subclasses such as TDataMaster can be created.
    /// </summary>
    protected ITDataMaster() {
    }
  }
}
