// Stand-in for Tencent's TDR serialisation library (GCloudTdr): the error type the IPackable and
// IUnpackable fragments in src return. They name only the enum, no member of it.
namespace GCloudTdr
{
    public class TdrError
    {
        public enum ErrorType { }
    }
}
