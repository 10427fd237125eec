/*
 * Runs the create-user page's data lookups, each scoped to the session user's organization or
 * store location. Each access to clConnObj or SecurityServiceClient builds a new instance from the
 * stored connection options. The role lists come back as SelectListItem entries from mr.avbj.s and
 * mr.avdg.s with IsObsolete set to false. GetUserDetails and GetLicensedUser log exceptions and
 * return an empty list or false instead of throwing, while the role loaders let exceptions
 * propagate.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateUser;

public class CreateUserCommon
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public CreateUserCommon(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    private clConn clConnObj => new(strConnectionString);
    public SecurityDB SecurityServiceClient => new(strConnectionString);

    public async Task<List<SelectListItem>> LoadRole()
    {
        var IsObsolete = false;

        var _Rolelist = clConnObj.ExecuteSQLAsync<SelectListItem>(
            mr.avbj.s, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

        return (await _Rolelist).ToList();
    }

    /// <summary>
    /// Same parameters as LoadRole, but the query text comes from mr.avdg.s.
    /// </summary>
    public async Task<List<SelectListItem>> LoadEXCEPTRole()
    {
        var IsObsolete = false;

        var _Rolelist = clConnObj.ExecuteSQLAsync<SelectListItem>(
            mr.avdg.s, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        return (await _Rolelist).ToList();
    }

    /// <summary>
    /// Filters by the given user id and the session user's store location. On any error the
    /// exception is logged and an empty list is returned.
    /// </summary>
    public async Task<List<User>> GetUserDetails(long UserId)
    {
        var UserListData = new List<User>();

        try
        {
            var _query = clConnObj.ExecuteSQLAsync<User>(
                mr.aqni.s, CommandType.Text,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, UserId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()));
            UserListData = (await _query).ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex.ToString());
        }

        return UserListData;
    }


    /// <summary>
    /// Returns the IsLicencedUser column of the first row only when CheckDsIsNull accepts the
    /// dataset. Otherwise, or if reading or converting the value throws, the result is false.
    /// </summary>
    public async Task<bool> GetLicensedUser()
    {
        var IsLicencedUser = false;
        try
        {
            var tmpLicencedUser = await SecurityServiceClient.GetSystemConfiguration(
                LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
            if (LordeFen.Core.Common.Common.CheckDsIsNull(tmpLicencedUser))
                IsLicencedUser = Convert.ToBoolean(tmpLicencedUser.Tables[0].Rows[0]["IsLicencedUser"].ToString());
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return IsLicencedUser;
    }
}
