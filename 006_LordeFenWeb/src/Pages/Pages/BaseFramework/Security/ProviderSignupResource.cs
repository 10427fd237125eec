namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    // The provider sign-up's message for a weak password; its text is not in this repository.
    public static class Resource
    {
        public const string PasswordRegularExpression = "";
    }
}
