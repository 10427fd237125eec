namespace MasterRepository
{
    /// <summary>
    /// Named SQL texts of the start screens. Their text is not in this repository, so each holds
    /// none.
    /// </summary>
    public static class SQLScripts
    {
        public static class Login
        {
            public static class ResetPassword
            {
                public static readonly string ValidCodeDetails = string.Empty;
                public static readonly string CheckConfiguration = string.Empty;
                public static readonly string MinimumPasswordConfiguration = string.Empty;
                public static readonly string AccessInformation = string.Empty;
                public static readonly string CheckLastPasswords = string.Empty;
            }
        }
    }
}
