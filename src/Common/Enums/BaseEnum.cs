namespace WELVEBEX.Common.Enums
{
    public static class BaseEnum
    {
        public enum GeneralStatus { InActive = 0, Active = 1 }
    }
}
