/*
 * Handles the AJAX posts of the employee password page. It lists an employee's password records
 * for a paged grid, adds, edits and deletes them, checks new passwords and e-mail addresses, and
 * sends or resets passwords. Each handler reads form fields, often a JSON string under "Data" or
 * "val", passes the work to the matching service on _service, and replies with JSON, usually a
 * StatusInfo. The save, delete and send-mail handlers check permissions through CheckAccess first
 * and answer Unauthorized when the check fails. Each catch rolls back and disposes the shared
 * _dbTransaction field, then turns the exception into a JSON error reply.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        /// <summary>
        /// Serves the server-side paging request of a data grid: it returns one page of password
        /// rows for the employee named in the posted "Data" JSON. When "Data" is missing or empty,
        /// it replies with a JSON null.
        /// </summary>
        public async Task<IActionResult> OnPostLoadDataAsync()
        {
            try
            {
                dynamic DataList = null;

                var InsertDataTable = HttpContext.Request.Form["Data"];
                if (!String.IsNullOrEmpty(InsertDataTable))
                {
                    // Only the EmployeeID member of this object is read; the paging and sort
                    // values come from separate form fields.
                    dynamic Form = JsonSerializer.Deserialize<dynamic>(InsertDataTable);

                    // The page size is fixed at 10 rows, whatever length the grid asks for.
                    var DisplayLength = 10;
                    // The sort column is looked up in two steps: order[0][column] gives an index,
                    // and that index selects the column's data name. For example,
                    // order[0][column]=2 reads the field "columns[2][data]".
                    var SortCol = Request.Form["columns[" + Request.Form["order[0][column]"] + "][data]"];
                    var SortDir = Request.Form["order[0][dir]"];
                    var Search = Request.Form["search[value]"];
                    var DisplayStart = Request.Form["start"];

                    List<SQLOrderBy> Models = new List<SQLOrderBy>();
                    // The list built on the previous line is replaced here; the result is handed
                    // to SQLOrderBy together with the requested column and direction.
                    Models = GetSQLOrderBy();

                    using (var _loader = _service.EmployeePassword.List())
                    {
                        // The employee filter is added between this call and CloseBracket below,
                        // so the two calls must stay paired around it.
                        _loader.SQLWhere.Add(new SQLWhere(), true);

                        _loader.Filter.Add("EmployeeID", Form["EmployeeID"], Filtering.Predicate.Equal);

                        _loader.SQLWhere.CloseBracket();

                        _loader.OrderBy(new SQLOrderBy(SortCol, SortDir, Models));
                        // DisplayStart is the grid's zero-based row offset. For example, start=20
                        // with the fixed length of 10 asks for rows 20 to 29.
                        _loader.Limit(new Limit(DisplayStart, DisplayLength));
                        DataList = await _loader.DataTableAsync().ConfigureAwait(false);
                    }
                }
                return new JsonResult(DataList);
            }
            catch (Exception ex)
            {
                // Rollback runs before Dispose; if Rollback itself throws, Dispose is skipped and
                // the exception leaves the handler.
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                // The error reply keeps the grid's shape, with zero total and filtered counts, so
                // the caller can read it like an empty page.
                return new JsonResult(new
                {
                    Message = "Error : " + ex.Message,
                    IsSuccess = false,
                    TotalRecords = 0,
                    TotalFilteredRecords = 0,
                });
            }
        }

        /// <summary>
        /// Adds or edits one password record from the JSON in the "val" form field. The choice
        /// between add and edit depends on whether the record already carries an
        /// EmployeePasswordID.
        /// </summary>
        public async Task<IActionResult> OnPostSaveAsync()
        {
            try
            {
                var _SystemParameter = _service.SystemParameter.GetValueAutonumber();

                // All three checks are awaited before the test below, and any one of them is
                // enough to get past it.
                var SidebarPermission = await CheckAccess(SecurityOptionHelper.EmployeePassword_Sidebar);
                var ModifyPermission = await CheckAccess(SecurityOptionHelper.EmployeePassword_Modify);
                var DeletePermission = await CheckAccess(SecurityOptionHelper.EmployeePassword_Delete);

                if (SidebarPermission | ModifyPermission | DeletePermission)
                {
                    StatusInfo _StatusInfo = new StatusInfo();
                    var InsertData = HttpContext.Request.Form["val"];

                    if (!String.IsNullOrEmpty(InsertData))
                    {
                        InsertData = InsertData.ToString().Trim();
                        EmployeePassword _EmployeePassword = new EmployeePassword();

                        _EmployeePassword = JsonSerializer.Deserialize<EmployeePassword>(InsertData.ToString());

                        // A record without an EmployeePasswordID counts as new and goes to Add;
                        // one with an ID goes to Modify.
                        var IsAdd = _EmployeePassword.EmployeePasswordID.HasValue == false;
                        
                        // Past the combined gate, each case needs its own permission: adding
                        // requires the modify permission, and editing an existing record requires
                        // the sidebar permission.
                        if (IsAdd && ModifyPermission == false) return Unauthorized();
                        else if (IsAdd == false && SidebarPermission == false) return Unauthorized();

                        var StatusActive = false;
                        // IsActive becomes true only when the form sends exactly "true"; any other
                        // text, or a missing field, gives false.
                        if (HttpContext.Request.Form["IsActive"] == "true")
                        {
                            StatusActive = true;
                        }

                        _EmployeePassword.IsActive = StatusActive;
                        // Unlike IsActive, this field is parsed by Convert.ToBoolean, so "True" or
                        // "false" are accepted and any other non-empty text throws, which ends in
                        // the catch below.
                        _EmployeePassword.IsTemporary = Convert.ToBoolean(HttpContext.Request.Form["IsTemporary"]);

                        if (!_EmployeePassword.EmployeePasswordID.HasValue)
                        {
                            _StatusInfo = _service.EmployeePassword.Add(_EmployeePassword);
                        }
                        else
                        {
                            _StatusInfo = _service.EmployeePassword.Modify(_EmployeePassword);
                        }
                    }
                    else
                    {
                        // An empty "val" field gives a failed StatusInfo, but the reply is still
                        // JSON with status 200, not Unauthorized.
                        _StatusInfo = new StatusInfo
                        {
                            IsValid = false,
                            Information = _localizer["ContentializeDataEmpty"]
                        };
                    }
                    // IncludeFields makes System.Text.Json serialise public fields as well as
                    // properties; without it, any fields on StatusInfo would be left out of the
                    // reply.
                    return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
                }
                else
                {
                    return Unauthorized();
                }
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new StatusInfo { IsValid = false, Information = "Error : " + ex.Message });
            }

        }

        /// <summary>
        /// Deletes one password record. The record's ID is the first element of the JSON array
        /// posted as "Data", and the handler requires the delete permission.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteAsync()
        {
            try
            {
                if (await CheckAccess(SecurityOptionHelper.EmployeePassword_Delete))
                {
                    StatusInfo _StatusInfo = new StatusInfo();
                    var InsertData = HttpContext.Request.Form["Data"];

                    if (!String.IsNullOrEmpty(InsertData))
                    {
                        dynamic[] Datas = JsonSerializer.Deserialize<dynamic[]>(InsertData);
                        // Only the first array element is used; any further elements are ignored.
                        long EmployeePasswordID = Convert.ToInt64(Datas[0]);
                        _StatusInfo = _service.EmployeePassword.Remove(EmployeePasswordID);
                    }
                    else
                    {
                        _StatusInfo = new StatusInfo
                        {
                            IsValid = false,
                            Information = _localizer["EmployeePasswordDataEmpty"]
                        };
                    }
                    return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
                }
                else
                {
                    return Unauthorized();
                }

            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                // Unlike the other handlers, this error reply puts a localised general failure
                // text in front of the exception message.
                return new JsonResult(new StatusInfo { IsValid = false, Information = _localizer["GeneralMessageFailedPleaseContactAdministrator"] + ". Error :" + ex.Message });
            }
        }

        /// <summary>
        /// Loads one password record by the ID in the first element of the "Data" JSON array. It
        /// returns null when nothing matches or when "Data" is empty.
        /// </summary>
        public async Task<IActionResult> GetDataDetailAsync()
        {
            try
            {
                object Result = null;

                var Data = HttpContext.Request.Form["Data"];
                if (!String.IsNullOrEmpty(Data))
                {
                    dynamic[] Filters = JsonSerializer.Deserialize<dynamic[]>(Data);
                    long EmployeePasswordID = Convert.ToInt64(Filters[0]);

                    // The using declaration keeps the loader alive until the method ends, so it is
                    // disposed after the JSON result has been built.
                    using var _loader = _service.EmployeePassword.Detail(EmployeePasswordID);
                    Result = await _loader.FirstOrDefaultAsync().ConfigureAwait(false);
                }

                return new JsonResult(Result);
            }
            catch(Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new
                {
                    Message = "Error : " + ex.Message,
                    IsSuccess = false,
                    TotalRecords = 0,
                    TotalFilteredRecords = 0,
                });
            }
        }

        /// <summary>
        /// Returns the lookup rows of the type "UsernameType". The type list is sent to the lookup
        /// service as a JSON array string in a single filter value.
        /// </summary>
        public async Task<IActionResult> OnPostLoadDataPasswordTypeAsync()
        {
            try
            {
                object DataList = null;

                String[] LookupType = { "UsernameType" };
                // The filter value is the serialised array text, not the array itself, so the
                // lookup query receives one string such as ["UsernameType"].
                var InsertLookupType = JsonSerializer.Serialize(LookupType);


                using (var _loader = _service.Lookup.GetLookupByTypes())
                {
                    _loader.Filter.Add("LookupTypes", InsertLookupType, Filtering.Predicate.Equal);
                    DataList = await _loader.DataTableAsync().ConfigureAwait(false);
                }
                return new JsonResult(DataList);
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new
                {
                    Message = "Error : " + ex.Message,
                    IsSuccess = false,
                    TotalRecords = 0,
                    TotalFilteredRecords = 0,
                });
            }
        }

        /// <summary>
        /// Reports whether the employee's e-mail is verified. It replies with a two-element array:
        /// the employee ID, then the verification flag, which may be null.
        /// </summary>
        public async Task<IActionResult> OnPostLoadEmail()
        {
            try
            {
                dynamic[] Datas = null;
                var Form = HttpContext.Request.Form["Data"];
                // Form[0] is the first raw value of the "Data" field, not parsed JSON, so the
                // client must post the employee ID as plain numeric text.
                long EmployeeID = Convert.ToInt64(Form[0]);

                bool? CekEmail = await _service.ValidationEmail.CheckEmailIsVerified(EmployeeID).ConfigureAwait(false);
                Datas = new dynamic[2];
                Datas[0] = EmployeeID;
                Datas[1] = CekEmail;

                return new JsonResult(Datas);
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new
                {
                    Message = ex.Message,
                    IsSuccess = false,
                    TotalRecords = 0,
                    TotalFilteredRecords = 0,
                });
            }
        }

        /// <summary>
        /// Builds and sends a set-password e-mail to the employee whose ID is the first element of
        /// the "Data" JSON array. Access is decided by the EmployeePassword_Delete permission.
        /// </summary>
        public async Task<IActionResult> onPostSendEmailToEmployee()
        {
            try
            {
                if (await CheckAccess(SecurityOptionHelper.EmployeePassword_Delete))
                {
                    StatusInfo _StatusInfo = new StatusInfo();
                    var InsertData = HttpContext.Request.Form["Data"];

                    if (!String.IsNullOrEmpty(InsertData))
                    {
                        dynamic[] Datas = JsonSerializer.Deserialize<dynamic[]>(InsertData);
                        long EmployeeID = Convert.ToInt64(Datas[0]);

                        // This first call returns a ConfirmationEmail holding the template and
                        // Key; the second call, further down, sends it after the template has been
                        // edited.
                        ConfirmationEmail Result = await _service.ConfirmationMail.SendConfirmationEmail(EmployeeID);
                        Result.EmailSubject = "[LordeFen] Set Password";


                        var idx = 0;
                        // Finds the first '>' at or after index 15, so the new text goes right
                        // after the tag that closes there. The loop stops one character short of
                        // the end, so a '>' in the last position is not found.
                        for (var y = 15; y < Result.Template.Length - 1; y++)
                        {
                            char YChar = Result.Template[y];
                            if (YChar.Equals('>'))
                            {
                                idx = y;
                                break;
                            }
                        }

                        // When no '>' is found, or the template has 16 characters or fewer, idx is
                        // still 0 and the text is inserted at index 1. For example, a '>' found at
                        // index 20 gives an insertion point of 21.
                        idx = idx + 1;

                        // The link points to the SetPassword page with the Key as a query value
                        // and uses the current request's scheme, so an https request produces an
                        // https link.
                        Result.Template = Result.Template.Insert(idx, "<p>We received a request to make changes, </p>" +
                            "<p>Please check below link to change your password</p>" +
                            "<br>" +
                            "<p><a href=" + Url.Page("/Security/SetPassword", null, new { Key = Result.Key }, protocol: HttpContext.Request.Scheme) + ">Set Password</a></p>" +
                            "<br>");

                        // Any "#Key" placeholder in the template is removed, because the key is
                        // already carried by the inserted link.
                        Result.Template = Result.Template.Replace("#Key", "");

                        // The edited Result object is sent as it stands; the success StatusInfo
                        // below is built only if this call does not throw.
                        await _service.ConfirmationMail.SendConfirmationEmail(Result).ConfigureAwait(false);

                        _StatusInfo = new StatusInfo
                        {
                            IsValid = true,
                            Information = _localizer["GeneralMessageSuccessWhileSendingData"]
                        };

                    }
                    else
                    {
                        _StatusInfo = new StatusInfo
                        {
                            IsValid = false,
                            Information = _localizer["DataIsEmpty"]
                        };
                    }
                    return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
                }
                else
                {
                    return Unauthorized();
                }

            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new StatusInfo { IsValid = false, Information = _localizer["GeneralMessageFailedPleaseContactAdministrator"] + ". Error :" + ex.Message });
            }
        }


        /// <summary>
        /// GetLookupDataAsync
        /// load the lookup data for the given lookup id.
        /// </summary>
        /// <returns>lookup data</returns>
        public async Task<IActionResult> GetLookupDataAsync()
        {
            // The first element of the posted "Data" array is converted to text and parsed as a
            // long. Text that is not a whole number throws a FormatException, which ends in the
            // catch.
            try
            {
                object Result = null;

                var InsertData = HttpContext.Request.Form["Data"];

                if (!String.IsNullOrEmpty(InsertData))
                {
                    dynamic[] Fields = JsonSerializer.Deserialize<dynamic[]>(InsertData.ToString());
                    // The first argument to GetLookupData is null; only the ID from the request is
                    // supplied.
                    Result = await _service.Lookup.GetLookupData(null, long.Parse(Fields[0].ToString()));
                }

                return new JsonResult(Result);
            }
            catch(Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new
                {
                    Message = "Error : " + ex.Message,
                    IsSuccess = false,
                    TotalRecords = 0,
                    TotalFilteredRecords = 0,
                });
            }
        }

        /// <summary>
        /// CheckNewPasswordHistoryAndConfirmPassword
        /// compare new password and confirm password to see it is match or not.
        /// </summary>
        /// <returns>StatusInfo</returns>
        public async Task<IActionResult> ConfirmPasswordAsync()
        {
            // Checks a new password before it is saved. Both fields must be non-empty, they must
            // match exactly, and the new password must not appear in the password history.
            try
            {
                StatusInfo _StatusInfo = new StatusInfo();
                string NewPassword = HttpContext.Request.Form["vNewPassword"];
                string ConfirmPassword = HttpContext.Request.Form["vConfirmPassword"];

                //data tidak boleh ada yg kosong
                if (!String.IsNullOrEmpty(NewPassword) && !String.IsNullOrEmpty(ConfirmPassword))
                {

                    // This is an exact, case-sensitive string comparison, with no trimming of
                    // surrounding spaces.
                    bool AreValuesMatching = NewPassword == ConfirmPassword;

                    //Kondisinya jika matching, proses selanjutnya
                    if (AreValuesMatching == true)
                    {
                        //cek apakah password yang pernah diinput ada yg sama dengan new password
                        int IsHistory = await _service.EmployeePassword.CountPasswordHistory(NewPassword);
                        // Only the new password text is passed to CountPasswordHistory; a count of
                        // zero or less means it is not in the history.
                        if (IsHistory <= 0)
                        {
                            _StatusInfo.IsValid = true;
                            // On success the information text is set to an empty string, so the
                            // client receives no message.
                            _StatusInfo.Information = "";
                        }
                        else
                        {
                            _StatusInfo.IsValid = false;
                            _StatusInfo.Information = _localizer["RecentlyUsedPasswordError"];
                        }
                    }
                    else
                    {
                        _StatusInfo.IsValid = false;
                        _StatusInfo.Information = _localizer["ConfirmPasswordAndNewPasswordMissmatchError"];
                    }
                }
                else
                {
                    _StatusInfo = new StatusInfo
                    {
                        IsValid = false,
                        Information = _localizer["ContentializeDataEmpty"]
                    };
                }
                return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new StatusInfo { IsValid = false, Information = "Error : " + ex.Message });
            }

        }

        /// <summary>
        ///  To check current password is match, and if it match when new password 
        ///  is correct based on policy it can proceed save new password
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostUpdatePasswordEmployeeAsync()
        {
            // Changes an employee's password from the JSON in "val". It checks that all fields are
            // present, then maps the result code of the service's ValidationPipeline to a message.
            try
            {
                StatusInfo _StatusInfo = new StatusInfo();
                var InsertData = HttpContext.Request.Form["val"];
                InsertData = InsertData.ToString().Trim();
                // The posted value is expected to be a JSON object that was serialised again as a
                // string. The outer quotes are cut off and every backslash is removed. For
                // example, "{\"EmployeeID\":5}" becomes {"EmployeeID":5}; a backslash inside a
                // value, such as inside a password, is removed as well.
                if (InsertData.ToString().Length >= 2)
                    InsertData = InsertData.ToString().Substring(1, InsertData.ToString().Length - 2).Replace("\\", "");

                if (!String.IsNullOrEmpty(InsertData))
                {
                    EmployeePassword _employeePassword = new EmployeePassword();
                    _employeePassword = JsonSerializer.Deserialize<EmployeePassword>(InsertData.ToString());

                    // Each of the four fields must be non-null, but empty strings pass this check
                    // and are left to the pipeline.
                    if(_employeePassword == null || (_employeePassword != null && (_employeePassword.EmployeeID.HasValue == false || _employeePassword.oldPassword == null || _employeePassword.newPassword == null || _employeePassword.confirmPassword == null)))
                    {
                        _StatusInfo = new StatusInfo
                        {
                            IsValid = false,
                            Information = _localizer["ContentializeDataEmpty"]
                        };

                        return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
                    }

                    try
                    {
                        // This inner try catches failures of the pipeline itself. Such a failure
                        // is reported through the normal JSON reply, with the exception message,
                        // and does not reach the outer catch that rolls back _dbTransaction.
                        int result = await _service.EmployeePassword.ValidationPipeline(_employeePassword);

                        // The named cases set only Information and leave IsValid as the new
                        // StatusInfo had it. Any other result is a success when it is positive and
                        // a failure when it is zero or another negative code, such as -4.
                        switch (result)
                        {
                            case -1: _StatusInfo.Information = _localizer["EmployeePasswordWordSizeValueError"]; break;
                            case -2: _StatusInfo.Information = _localizer["EmployeePasswordHasNoNumberError"]; break;
                            case -3: _StatusInfo.Information = _localizer["EmployeePasswordHasNoCapital"]; break;
                            case -5: _StatusInfo.Information = _localizer["OldPasswordIsNotMatchingWithNewPassword"]; break;
                            case -99: _StatusInfo.Information = _localizer["RecentlyUsedPasswordError"]; break;
                            default: _StatusInfo.IsValid = result > 0; _StatusInfo.Information = result > 0 ? _localizer["DataSuccessfullySaved"] : _localizer["DataFailedToSave"]; break;
                        }

                    }
                    catch(Exception ex)
                    {
                        _StatusInfo.IsValid = false;
                        _StatusInfo.Information = ex.Message;
                    }
                    
                }
                else
                {
                    _StatusInfo = new StatusInfo
                    {
                        IsValid = false,
                        Information = _localizer["ContentializeDataEmpty"]
                    };
                }
                return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new StatusInfo { IsValid = false, Information = "Error : " + ex.Message });
            }

        }

        /// <summary>
        /// To check entered mail to register is valid or registered yet on DB.
        /// </summary>
        /// <returns>StatusInfo</returns>
        public async Task<IActionResult> onPostCheckEmailValidation()
        {
            // Checks whether the user name in the first element of the "Data" array is a
            // well-formed e-mail address and whether it is not yet taken.
            try
            {
                StatusInfo _StatusInfo = new StatusInfo();
                var InsertData = HttpContext.Request.Form["Data"];

                if (!String.IsNullOrEmpty(InsertData))
                {
                    dynamic[] Datas = JsonSerializer.Deserialize<dynamic[]>(InsertData);
                    string Username = Datas[0].ToString();

                    // The format check comes first, so a malformed address never reaches the
                    // database lookup.
                    if (IsValidEmail(Username))
                    {
                        using (var _loader = _service.ValidationEmail.DetailByUsername())
                        {
                            _loader.SQLWhere.Add(new SQLWhere(), true);

                            _loader.Filter.Add("Username", Username, Filtering.Predicate.Equal);

                            _loader.SQLWhere.CloseBracket();

                            var _Results = await _loader.FirstOrDefaultAsync().ConfigureAwait(false);
                            // No matching row means the address is still free; this counts as the
                            // valid result and carries the "not yet registered" text.
                            if (_Results == null)
                            {
                                _StatusInfo.IsValid = true;
                                _StatusInfo.Information = _localizer["AccountRegisteredYet"];
                            }
                            else
                            {
                                _StatusInfo.IsValid = false;
                                _StatusInfo.Information = _localizer["AccountAlreadyExist"];
                            }
                        }
                    }
                    else
                    {
                        _StatusInfo.IsValid = false;
                        _StatusInfo.Information = _localizer["EmailNotValidFormat"];
                    }
                }
                else
                {
                    _StatusInfo = new StatusInfo
                    {
                        IsValid = false,
                        Information = _localizer["ContentializeDataEmpty"]
                    };
                }
                return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new StatusInfo { IsValid = false, Information = "Error : " + ex.Message });
            }

        }

        /// <summary>
        /// To reset employee password.
        /// </summary>
        /// <returns>StatusInfo</returns>
        public async Task<IActionResult> onPostResetEmployeePassword()
        {
            // Resets the password of the employee whose ID is the first element of the "Data"
            // array. The StatusInfo returned by the service is passed back unchanged, and no
            // permission check is made here.
            try
            {
                StatusInfo _StatusInfo = new StatusInfo();
                var InsertData = HttpContext.Request.Form["Data"];

                if (!String.IsNullOrEmpty(InsertData))
                {
                    dynamic[] Datas = JsonSerializer.Deserialize<dynamic[]>(InsertData);
                    long EmployeeID = Convert.ToInt64(Datas[0]);

                    _StatusInfo = _service.EmployeePassword.ResetPassword(EmployeeID);
                }
                else
                {
                    _StatusInfo = new StatusInfo
                    {
                        IsValid = false,
                        Information = _localizer["ContentializeDataEmpty"]
                    };
                }
                return new JsonResult(_StatusInfo, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true });
            }
            catch (Exception ex)
            {
                _dbTransaction.Rollback();
                _dbTransaction.Dispose();
                return new JsonResult(new StatusInfo { IsValid = false, Information = "Error : " + ex.Message });
            }
        }
    }
}
