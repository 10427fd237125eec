/*
 * Loads option lists for an employee search page's dropdowns from SQL Server, scoped to the
 * signed-in user's organisation. Each method takes a query text from HrmMast or HrMast and binds a
 * false obsolete flag and the OrgId read from SecuritySession.UserProfile. Some methods also bind
 * a fixed status type id, and the three async ones bind a caller-supplied parent id instead. The
 * rows come back as SelectListItem through a freshly built clConn. The class keeps no state
 * between calls except the injected connection settings, so the methods can be called in any
 * order.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSearchAll
{
    public class EmployeeSearchAllCommon
    {
        /// <summary>
        /// Injected connection settings, kept only so that clConnObj can build a connection helper
        /// from them on demand.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeSearchAllCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read, so one method call creates several instances: one
        /// for each GetSqlParam call and one for the query itself.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        public List<SelectListItem> BindDepartmentDropDownList()
        {
            // The obsolete filter is passed as the string form of false and typed as
            // SqlDbType.Bit, so only rows the query treats as not obsolete should come back.
            var rIsObsolete = false;
            string sqlConn = HrmMast.frfa();

            // Besides the flag and organisation id, the status type id is bound as the fixed
            // string "4", the same value used in the next five methods.
            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4")

            });

            // Reading Result blocks the calling thread until the query completes; a failure in the
            // query surfaces here wrapped in an AggregateException.
            return ds.Result.ToList();
        }

        public List<SelectListItem> BindEmployeeTypeDropDownList()
        {
            var rIsObsolete = false;
            // Same parameter set as the department list; only the query text returned by HrmMast
            // differs.
            string sqlConn = HrmMast.fruf();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4")

            });

            return ds.Result.ToList();
        }

        public List<SelectListItem> BindCompanyDropDownList()
        {
            var rIsObsolete = false;
            // This parameterless overload is unfiltered by group, unlike the async overload
            // further down that takes a CompanyGroupId and uses a different query.
            string sqlConn = HrmMast.frpz();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4")

            });

            return ds.Result.ToList();
        }

        public List<SelectListItem> BindStatusDropDownList()
        {
            var rIsObsolete = false;
            // Same three parameters as above; only the query text changes.
            string sqlConn = HrmMast.frds();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4")

            });

            return ds.Result.ToList();
        }

        public List<SelectListItem> BindTargetGroupDropDownList()
        {
            var rIsObsolete = false;
            // Same three parameters as above; only the query text changes.
            string sqlConn = HrmMast.fruv();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4")

            });

            return ds.Result.ToList();
        }

        public List<SelectListItem> BindLegalEntityDropDownList()
        {
            var rIsObsolete = false;
            // Same three parameters as above; only the query text changes.
            string sqlConn = HrmMast.fris();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int,"4")

            });

            return ds.Result.ToList();
        }

        public List<SelectListItem> BindLocationDropDownList()
        {
            var rIsObsolete = false;
            // Unlike the lists above, no status type id is bound here, so the query receives only
            // the obsolete flag and organisation id.
            string sqlConn = HrmMast.fruu();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString())
            });

            return ds.Result.ToList();
        }

        public List<SelectListItem> BindBusinessDropDownList()
        {
            var rIsObsolete = false;
            // Binds only the obsolete flag and organisation id, like the location list.
            string sqlConn = HrmMast.frua();

            var ds = clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),

            });

            return ds.Result.ToList();
        }

        public async Task<List<SelectListItem>> BindVerticalDropDownList(int SectorId)
        {
            var rIsObsolete = false;
            string sqlConn = HrmMast.fryw();

            var dropdown = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]

                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int,  SectorId.ToString()),
                });

            // Materialises the awaited rows into a List so the caller gets the same shape as the
            // synchronous methods.
            return dropdown.ToList();
        }

        public async Task<List<SelectListItem>> BindCompanyGroupDropDownList(int VerticalId)
        {
            var rIsObsolete = false;
            // Query text here comes from HrMast rather than HrmMast, and the caller's VerticalId
            // is bound as @rVerticalId.
            string sqlConn = HrMast.fxcz();

            var dropdown = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]

                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int,  VerticalId.ToString()),
                });

            return dropdown.ToList();
        }

        /// <summary>
        /// Overloads the parameterless BindCompanyDropDownList. This version is async, uses the
        /// HrMast query, and filters by the CompanyGroupId passed in.
        /// </summary>
        public async Task<List<SelectListItem>> BindCompanyDropDownList(int CompanyGroupId)
        {
            var rIsObsolete = false;
            // The CompanyGroupId is bound as @rCompanyGroupId. As in the other async methods, no
            // status type id is sent.
            string sqlConn = HrMast.fxdt();

            var dropdown = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlConn, CommandType.Text, new SqlParameter[]

                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int,  CompanyGroupId.ToString()),
                });

            return dropdown.ToList();
        }


    }
}
