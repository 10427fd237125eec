/*
 * Loads dropdown option lists for the affiliated hospital pages by running SQL text and returning
 * the rows as SelectListItem lists. Every loader sends the same two parameters: an obsolete flag
 * fixed at false and the organisation id from the current session's user profile. Results
 * therefore depend on a signed-in session. The Create and Index page models build a new instance
 * of this class on each use, passing their connection options.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalMaster
{
    public class CommonAffiliatedHospitalMaster
    {
        /// <summary>
        /// Held only so that each read of clConnObj can build a new helper from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonAffiliatedHospitalMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new instance on every read, so one loader call such as LoadCountry builds
        /// three of them: one to run the query and one for each parameter.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<SelectListItem>> LoadCountry(int includeId)
        {
            bool fIsObsolete = false;
            string strSql = mr.autx.s; //loadcountry
            IEnumerable<SelectListItem> _CountryList;
            // Both values are passed as strings along with their SQL types; false.ToString()
            // yields "False" for the bit parameter.
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, new SqlParameter[]
            {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, fIsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
            });
            _CountryList = result;
            // ToList materialises the rows so callers can assign them to bound List properties.
            return _CountryList.ToList();
        }

        public async Task<List<SelectListItem>> LoadStates(int includeId)
        {
            bool fIsObsolete = false;
            string strSql = mr.auvt.s;
            IEnumerable<SelectListItem> _StateList;
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, new SqlParameter[]
            {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, fIsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
            });
            _StateList = result;
            return _StateList.ToList();
        }

        public async Task<List<SelectListItem>> LoadStatesByCountyId(int CountryId)
        {
            bool fIsObsolete = false;
            // The country id becomes part of the query text itself, followed by an ordering
            // clause. For CountryId 7 the text ends with "7 order by Title". The two parameters
            // are still sent as in the other loaders.
            string strSql = mr.auvs.s + CountryId.ToString() + " order by Title";
            IEnumerable<SelectListItem> _StateList;
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, new SqlParameter[]
            {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, fIsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
            });
            _StateList = result;
            return _StateList.ToList();
        }

        public async Task<List<SelectListItem>> LoadAffiliatedService()
        {
            bool fIsObsolete = false;
            string strSql = mr.avbm.s;
            IEnumerable<SelectListItem> _ProblemPriorityTypeList;
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, new SqlParameter[]
            {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, fIsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
            });
            _ProblemPriorityTypeList = result;
            return _ProblemPriorityTypeList.ToList();
        }
    }
}
