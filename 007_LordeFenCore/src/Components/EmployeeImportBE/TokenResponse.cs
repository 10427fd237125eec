/*
 * The property names are snake_case, so Json.NET binds an OAuth 2.0 token response by field name;
 * expires_in and ext_expires_in stay strings, so callers parse them.
 */
namespace LordeFen.Core.Components.EmployeeImportBE
{
    public class TokenResponse
    {
        public string token_type { get; set; }
        public string scope { get; set; }
        public string expires_in { get; set; }
        public string ext_expires_in { get; set; }
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string id_token { get; set; }
    }
}
