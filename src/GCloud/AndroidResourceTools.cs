/*
 * Looks up an Android resource id by name and type through the native gcloud library, after
 * checking the type against AndroidResourceType's list.
 */
using System.Runtime.InteropServices;

namespace GCloud
{
    public class AndroidResourceTools
    {
        [DllImport("gcloud", CallingConvention = CallingConvention.Cdecl)]
        private static extern int gcloud_utils_get_res_id([MarshalAs(UnmanagedType.LPStr)]string resName, [MarshalAs(UnmanagedType.LPStr)]string typeName);

        public static int GetResourceID(string resName, string typeName)
        {
            // An unlisted type returns 0 without any native call.
            if (!AndroidResourceType.Valied(typeName))
            {
                return 0;
            }

            int id = gcloud_utils_get_res_id(resName, typeName);

            return id;
        }
    }
}
