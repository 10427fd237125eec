/*
 * An ASP.NET Core authorization filter that checks an authentication key header, an OrgId header
 * and, when a role list is set, a RoleId header against the bearer token's claims and a permission
 * lookup. If every check passes, it replaces the request body with decrypted plain text. Form
 * fields become a JSON object; otherwise a JSON-string body is decrypted, so later model binding
 * reads clear JSON. Failures set a JSON error result whose HTTP status is derived from the error
 * code.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using Serilog;
using System.Text;

namespace LordeFen.Portal.Portal.Entity
{

    public class DecryptAPIRequest : AuthorizeAttribute, IAuthorizationFilter
    {
        /// <summary>
        /// Holds either the comma-terminated role list or "-1", which makes OnAuthorization skip
        /// the role check.
        /// </summary>
        public string RolePermission { get; set; } = "0";
        private static string AuthenticationKey = "YOUR_AUTHENTICATION_KEY";
        /// <summary>
        /// Each argument must be a boxed int, or the foreach cast throws; for example (3, 7) gives
        /// "3,7,". With no arguments the list is "", which is not "-1", so the role check still
        /// runs.
        /// </summary>
        public DecryptAPIRequest(params object[] _RolePermission)
        {
            RolePermission = "";
            foreach (int val in _RolePermission)
            {
                RolePermission = RolePermission + val.ToString() + ",";
            }
        }
        public DecryptAPIRequest()
        {
            RolePermission = "-1";
        }
        /// <summary>
        /// The form the form-data controllers use ({ false, false, true }): no role list, and each field of a
        /// posted form decrypted into a JSON body, which the actions read as they read a decrypted JSON body.
        /// </summary>
        public bool DecryptFormData { get; set; }
        /// <summary>
        /// Only the third flag is stored; chaining to the parameterless constructor sets "-1", so
        /// no role check is done.
        /// </summary>
        public DecryptAPIRequest(bool _CheckRole, bool _DecryptBody, bool _DecryptFormData) : this()
        {
            DecryptFormData = _DecryptFormData;
        }
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            try
            {
                // The checks do not return early, so when several fail, the last assigned
                // context.Result is the one sent; a missing key and a missing OrgId together yield
                // "OrgId not Found".
                var Authorized = true;
                var _AuthenticationKey = (string)context.HttpContext.Request.Headers["AuthenticationKey"];
                if (_AuthenticationKey == null)
                {
                    Common.errorlog("1: Header not Found");
                    context.Result = new CustomUnauthorizedResult(22, "Header not Found");
                    Authorized = false;

                }
                else if (_AuthenticationKey != AuthenticationKey)
                {
                    context.Result = new CustomUnauthorizedResult(11, "Header not valid");
                    Authorized = false;
                }
                var _OrgId = (string)context.HttpContext.Request.Headers["OrgId"];
                if (_OrgId == null)
                {
                    Common.errorlog("2: OrgId not Found");
                    context.Result = new CustomUnauthorizedResult(22, "OrgId not Found");
                    Authorized = false;

                }


                if (RolePermission != "-1")
                {
                    var RolePermission_ = (string)context.HttpContext.Request.Headers["RoleId"];
                    // The RoleId claim of the token, with any "Bearer " or "bearer " prefix
                    // removed, must equal the RoleId header, and CheckUserPermission must accept
                    // that role for this list and OrgId.
                    var tokenString = !string.IsNullOrEmpty((string)context.HttpContext.Request.Headers["Authorization"]) ? context.HttpContext.Request.Headers["Authorization"].ToString().Replace("bearer ", "").Replace("Bearer ", "") : ""; var _RoleID = Common.ReadClaims(tokenString, "RoleId");
                    if (RolePermission_ == null)
                    {
                        Common.errorlog("3: RoleId not Found");
                        context.Result = new CustomUnauthorizedResult(22, "RoleId not Found");
                        Authorized = false;
                    }
                    else if (_RoleID != RolePermission_ || Common.CheckUserPermission(RolePermission_, RolePermission, _OrgId) == false)
                    {
                        Common.errorlog("3: Access denied");
                        context.Result = new CustomUnauthorizedResult(405, "Access denied");
                        Authorized = false;
                    }
                }

                if (Authorized == true && DecryptFormData && context.HttpContext.Request.HasFormContentType)
                {
                    var Form = context.HttpContext.Request.Form;
                    // Each form key keeps its name and gets its decrypted value, so a form a=X
                    // becomes {"a":"<X decrypted>"}.
                    var PlainText = JsonConvert.SerializeObject(Form.Keys.ToDictionary(Key => Key, Key => Common.DecryptAPIString_unicode(Form[Key].ToString())));
                    context.HttpContext.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(PlainText));
                }
                else if (Authorized == true)
                {
                    using (StreamReader stream = new StreamReader(context.HttpContext.Request.Body))
                    {
                        // Multipart bodies without DecryptFormData are left undecrypted.
                        if (context.HttpContext.Request.ContentType?.Contains("multipart/form-data") != true)
                        {
                            var CypherText = stream.ReadToEnd();

                            if (string.IsNullOrEmpty(CypherText) == false)
                            {
                                // The body is expected to be a JSON string literal, so the quoted
                                // payload "\"abc\"" becomes abc before decryption.
                                CypherText = JsonConvert.DeserializeObject<string>(CypherText.ToString());
                                var PlainText = Common.DecryptAPIString_unicode(CypherText);
                                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(PlainText));
                                context.HttpContext.Request.Body = ms;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the checks or decryption replaces the result with code -1,
                // which maps to 401.
                Common.errorlog("3: exepction" + ex.StackTrace);
                Log.Error(ex, ex.Message);
                context.Result = new CustomUnauthorizedResult(-1, "Authorization Failed");
            }

        }
        /// <summary>
        /// Code 405 maps to HTTP 405; every other code, such as 22, 11 or -1, maps to HTTP 401,
        /// while the JSON body still carries the original code.
        /// </summary>
        public class CustomUnauthorizedResult : JsonResult
        {
            public CustomUnauthorizedResult(int Code, string message)
                : base(new CustomError(Code, message))
            {
                if (Code == 405)
                {
                    StatusCode = StatusCodes.Status405MethodNotAllowed;
                }
                else
                {
                    StatusCode = StatusCodes.Status401Unauthorized;
                }
            }
        }
        public class CustomError
        {
            public string StatusMessage { get; }
            public int StatusCode { get; }
            public CustomError(int Code, string message)
            {
                StatusCode = Code;
                StatusMessage = message;
            }
        }
    }
}
