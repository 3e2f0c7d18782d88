/*
 * Checks whether a channel is installed and fills an account record by ref.
 */
namespace Leap {
    public interface IExtendService
    {
        bool IsPlatformInstall(ChannelType channelType);
        LeapResult GetRecord(ref LeapAccountInfo accountInfo);
    }
}
