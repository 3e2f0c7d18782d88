/*
 * Location callback signatures and the location service interface. GetLocationInfo and
 * CleanLocation return only a bool, while location data arrives through onLocationEvent and
 * onLocationGotEvent.
 */
namespace GCloud
{
	public delegate void	OnRelationNotifyHandle(ApolloRelation	aRelation);
	public delegate void	OnLocationNotifyHandle(ApolloRelation	aRelation);
	public delegate void	OnLocationGotNotifyHandle(ApolloLocation	aRelation);
	
    public interface ILbsService : IServiceBase {
		void	GetNearbyPersonInfo();
		
		event	OnLocationNotifyHandle			onLocationEvent;
		event	OnLocationGotNotifyHandle		onLocationGotEvent;
		
        bool GetLocationInfo();
        bool CleanLocation();
    }
}
