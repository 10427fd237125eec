namespace LordeFen.Web.Pages.Pages.Components.Alert.AppRegisteredUser
{
    /// <summary>
    /// Named SQL texts of the drop-downs of the app registered user screen. Their text is not in
    /// this repository, so each holds none.
    /// </summary>
    public static class Messages
    {
        public static readonly string auva = string.Empty;
        public static readonly string auvx = string.Empty;
        public static readonly string auus = string.Empty;
        public static readonly string auia = string.Empty;
    }
}
