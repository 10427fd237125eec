/*
 * Loads the option lists for the periodic setup drop-downs through clConn and returns each row as
 * a SelectListItem. Both methods wait on the async call's Result and send rIsObsolete as false.
 * The setup group query also sends main type 1 and the organisation id of the current session
 * user.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.PeriodicSetup
{
    public class PeriodicSetupCommon
    {
        private readonly IOptions<ConnectionStrings?>? strConnectionString;

        public PeriodicSetupCommon(IOptions<ConnectionStrings?> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access creates a new clConn from the stored options.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        ///Fetch Process Type List
        /// </summary>
        public List<SelectListItem> BindProcessTypeDropDownList()
        {
            var rIsObsolete = false;
            var Query = @"USP_CI_GetProcessTypeDropDown";

            // The false flag is sent as its string form for a bit parameter, and the rows are
            // mapped straight to SelectListItem.
            var Result = clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString())).Result;

            return Result.ToList();
        }

        /// <summary>
        ///Fetch Setup Group List
        /// </summary>
        public List<SelectListItem> BindSetupGroupDropDownList()
        {
            var rIsObsolete = false;
            var Query = @"USP_CI_GetSetupGroupDropDownByTags";

            var Result = clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, (1)),
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
            ).Result;
            return Result.ToList();
        }
    }
}
