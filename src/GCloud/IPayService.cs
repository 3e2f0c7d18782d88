/*
 * Share scene and message enums, share and pay callback signatures, and the pay service interface.
 * Action takes its own ActionDelegate, so every call carries its callback. Pay has no callback
 * parameter and returns only a bool.
 */
namespace GCloud
{
    public enum ApolloShareScene
    {
        Session = 0,
        TimeLine = 1,
        /// <summary>
        /// QZone shares the value 1 with TimeLine, so converting 1 back to a name cannot tell the
        /// two apart.
        /// </summary>
        QZone = 1,
        QSession = 2,
    }

    public enum ApolloWxButtonType
    {
        WxButtonType_App = 0,
        WxButtonType_Rank = 1,
        WxButtonType_Web = 2,
    }

    public enum ApolloWxMessageType
    {
        WxMessageType_Text = 0,
        WxMessageType_Image = 1,
        WxMessageType_Video = 2,
        WxMessageType_Link = 3,
    }

    public delegate void OnApolloShareEvenHandle(ApolloShareResult shareResponseInfo);

    public delegate void OnApolloPayInitHandle(Result result);

    public delegate void OnApolloPaySvrEvenHandle(ApolloBufferBase payResponseInfo);

    public delegate void ActionDelegate(Result result, ActionBufferBase action);

    public interface IPayService : IServiceBase
    {
        event OnApolloPaySvrEvenHandle PayEvent;
        event OnApolloPayInitHandle InitializeEvent;

        bool Initialize(ApolloBufferBase initInfo);
        bool Pay(ActionBufferBase payInfo);
        void Action(ActionBufferBase info, ActionDelegate callback);
        void ClearPayEvent();
        bool Dipose();
        IExtendPayServiceBase GetExtendService();
    }
}
