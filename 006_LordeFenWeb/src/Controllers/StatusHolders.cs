namespace LordeFen.Web.Controllers
{
    // Status and id values the controllers compare with. Their values are not in this repository.
    public static class Library
    {
        public const int ManualException = -1;
        public const int ExceptionPublishing = -2;
    }

    public enum EntityError
    {
        NoMatch = -1,
        DuplicateTitle = -2
    }

    public enum StoreLocationEnum
    {
        WorkCabin = -1
    }
}
