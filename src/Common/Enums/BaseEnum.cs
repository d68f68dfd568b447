/*
 * Status codes; GeneralStatus.Active is 1, the same as EnumList.Status.Active.
 */
namespace WELVEBEX.Common.Enums
{
    public static class BaseEnum
    {
        public enum GeneralStatus { Active = 1 }
    }
}
