/*
 * Login channel and pay channel enums. The channel values match the GCloud ChannelType with two
 * differences: None 0 becomes Empty -1, and WTLogin is absent. In PayChannel, no member has the
 * value 6.
 */
namespace Leap {
    public enum ChannelType
    {
        Empty = -1,
        Wechat = 1,
        QQ = 2,
        Guest = 5,
        AutoLogin = 6,
        QQByQR = 7,
        WechatByQR = 8,
    }

    public enum PayChannel
    {
        Unknown = -1,
        AccountQDQB = 0, //财付通(企鹅钱包)--center
        TenpayCFT = 1, //财付通--PayChannel==cft
        TenpayBank = 2, //银行卡快速支付
        TenpayKJ = 3, //快捷支付
        TenpayQQCard = 4, //Q币卡支付
        MCard = 5, //骏网一卡通--PayChannel==mm
        YB = 7, //手Q游戏币（手机Q）--PayChannel==qb
        Wechat = 8, //财付通微信
        HF = 9, //话费支付
        GoldCoupons = 10, //黄金点
        AccountQBQD = 11, //财付通(企鹅钱包)--center
        UNLIMITED = 10000, //不限制
    }
}
