/*
 * Gender values; Unknow is 0, so it is also what a default-initialized field holds.
 */
namespace TDM
{
    public enum UserGender
    {
        Unknow = 0,
        Male = 1,
        Female = 2,
        Other = 3
    }
}
