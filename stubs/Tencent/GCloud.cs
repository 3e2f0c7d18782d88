// Stand-in for Tencent's GCloud (Apollo) SDK: the types the GCloud fragments in src name.
// The fragments use them only as parameter, return and base types, so they carry no members.
namespace GCloud
{
    public interface IServiceBase { }
    public interface IExtendPayServiceBase { }

    public class Result { }
    public class AccountInfo { }
    public class Token { }
    public class ConnectedInfo { }
    public class ConnectorInitInfoBase { }
    public class RouteInfoBase { }
    public class ApolloGroupResult { }
    public class GCloudCardResult { }
    public class ApolloRelation { }
    public class ApolloLocation { }
    public class ApolloShareResult { }
    public class ApolloWakeupInfo { }
}
