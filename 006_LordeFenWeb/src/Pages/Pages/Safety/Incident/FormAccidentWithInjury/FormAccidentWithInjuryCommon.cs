/*
 * Supplies the option lists for the accident form's shift, place-of-incident and gender dropdowns.
 * Each method runs one parameterized SELECT through a clConn object, aliasing columns as Text and
 * Value so rows map onto SelectListItem, and excludes obsolete rows by binding false to the bit
 * parameter. The shift and location lists are further limited to the signed-in user's organisation
 * from the session, while the gender list has no organisation filter. Each method waits on the
 * async query's Result, blocking the calling thread until the rows arrive.
 */
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Data.SqlTypes;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithInjury
{
    public class FormAccidentWithInjuryCommon
    { 
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public FormAccidentWithInjuryCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every read constructs a new clConn from the stored connection settings, so a single
        /// method creates several of them.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        public List<SelectListItem> BindShiftDropDownList()
        {
            bool IsObsolete = false;
            var sql = @"select ShiftName as Text,Id as Value from sSafety.tShiftMaster where IsObsolete = @rIsObsolete and OrgId=@rOrgId ";
            var plist = clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            // Result blocks until the query finishes; a failure reaches the caller wrapped in an
            // AggregateException.
            return plist.Result.ToList();
        }

        public List<SelectListItem> BindIncidentLocationDropDownList()
        {
            bool IsObsolete = false;
            var sql = @"select IncidentLocationName as Text,Id as Value From sSafety.tIncidentLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";
            var plist = clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            return plist.Result.ToList();
        }

        public List<SelectListItem> BindGenderDropDownList()
        {
            bool IsObsolete = false;
            var sql = @"select Id as Value,Title as Text from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
            var plist = clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()));
            return plist.Result.ToList();
        }
    }

}
