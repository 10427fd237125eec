/*
 * Fetches the affiliated-hospital dropdown options as SelectListItem rows for the Create, Index
 * and Update pages. It runs the text query held in mr.avbl.s with two parameters: the obsolete
 * flag and the session user's OrgId.
 */
#region Reference
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
#endregion
namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalDoctor
{
    public class CommonAffiliatedHospitalDoctor
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonAffiliatedHospitalDoctor(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #region Properties
        /// <summary>
        /// Each access builds a new clConn, so the call below constructs one instance for each
        /// reference to it.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        #endregion

        #region Public Methods
        public async Task<List<SelectListItem>> LoadAffiliatedHospital()
        {
            bool IsObsolote = false;
            string strQuery = mr.avbl.s;
            IEnumerable<SelectListItem> allAffiliatedHospitall = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolote.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            // Materialises the query result so callers receive a List they can bind to a select
            // element.
            return allAffiliatedHospitall.ToList();
        }
        #endregion
    }
}
