/*
 * Notification callbacks for group operations (create, bind, join, unbind, query info, query key),
 * each passed an ApolloGroupResult, plus a card-add callback that takes a GCloudCardResult
 * instead. The group handlers differ only in name, so the delegate type decides which event a
 * method can subscribe to.
 */
namespace GCloud
{
    public delegate void OnCreateWXGroupNotifyHandle(ApolloGroupResult groupRet);

    public delegate void OnBindGroupNotifyHandle(ApolloGroupResult groupRet);

    public delegate void OnJoinWXGroupNotifyHandle(ApolloGroupResult groupRet);

    public delegate void OnUnbindGroupNotifyHandle(ApolloGroupResult groupRet);

    public delegate void OnQueryGroupInfoNotifyHandle(ApolloGroupResult groupRet);

    public delegate void OnQueryGroupKeyNotifyHandle(ApolloGroupResult groupRet);

    public delegate void OnAddWXCardNotifyHandle(GCloudCardResult cardRet);
}
