/*
 * Supplies the drop-down data for the entity color screens. It offers a fixed list of entity types
 * whose values are numeric type codes, and, for a chosen code, the entities of that type read from
 * the database. GetEntityTypeList fills the type drop-down; the page then passes the selected code
 * to LoadEntity, which picks one SQL query by that code and returns the rows as Text/Value pairs.
 * Every query is limited to the signed-in user's organisation, read from the session, and the
 * first group of codes also keeps only rows not marked obsolete. A new connection helper is built
 * for each call from the settings given to the constructor.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryColor
{
    /// <summary>
    /// Holds no state but the connection settings, so the page models create a fresh instance each
    /// time they read their helper property.
    /// </summary>
    public class EntryColorCommon
    {
        /// <summary>
        /// Settings handed to every clConn this class creates; assigned once in the constructor and
        /// never changed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new clConn on every read, so within one query line ExecuteSQLAsync and each
        /// GetSqlParam call run on separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// The page models pass in the settings they resolved from configuration, not the injected
        /// ones.
        /// </summary>
        public EntryColorCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns the type choices with a placeholder first. Flag 1 labels it "---All---" for the
        /// list page's filter; any other value gives "---Select---" for picking one type. Each
        /// item's Value is the code LoadEntity branches on, so adding a type needs an entry here
        /// and a matching branch there.
        /// </summary>
        public List<SelectListItem> GetEntityTypeList(int flag = 0)
        {
            // The placeholder has an empty Value and is preselected, so a form submitted without a
            // choice posts an empty type.
            var EntityTypeID = new List<SelectListItem>()
            {
                new SelectListItem{ Text = @"---" + (flag==1?"All":"Select") + @"---", Value = "", Selected = true},
                new SelectListItem{ Text = "Company Information", Value = "2010"},
                new SelectListItem{ Text = "Company", Value = "2011"},
                new SelectListItem{ Text = "Business", Value = "2012"},
                new SelectListItem{ Text = "Vertical", Value = "2013"},
                new SelectListItem{ Text = "Company Group", Value = "2014"},
                new SelectListItem{ Text = "Sub Location", Value = "1014"},
                new SelectListItem{ Text = "Function", Value = "2016"},
                new SelectListItem{ Text = "Department Group", Value = "2017"},
                new SelectListItem{ Text = "Department", Value = "2004"},
                new SelectListItem{ Text = "Grade", Value = "2018"},
                new SelectListItem{ Text = "Age Group", Value = "2019"},
                new SelectListItem{ Text = "Location Sub Group", Value = "2020"},
                new SelectListItem{ Text = "State", Value = "2021"},
                new SelectListItem{ Text = "Visit Purpose", Value = "2022"},
            };
            // A new list is built on every call, so a caller can change its copy without affecting
            // other requests.
            return EntityTypeID;
        }
        /// <summary>
        /// Maps a type code to one table and returns that table's rows as drop-down items, with the
        /// id column as Value and Title as Text. A code that no branch handles, such as 0 from an
        /// unset filter, leaves the result null rather than an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadEntity(long EntityTypeId)
        {
            // Passed as the IsObsolete parameter, so the queries that use it keep only rows whose
            // flag is false.
            var status = false;
            // Declared dynamic and null so any branch can assign its query result to it; it stays
            // null when no branch matches.
            dynamic Datalist = null;
            // Code 2010 (Company Information) selects the single information row whose Id equals
            // the user's OrgId. Unlike the other branches, it applies no obsolete filter.
            if(EntityTypeId == 2010)
            {
                string query = @"select id as Value,Title as Text from sCommon.tCompanyInformation where Id= @rOrgId";
                // OrgId is read from the session on each call and sent as a typed Int parameter.
                // The values travel as parameters, not as text joined into the query.
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if(EntityTypeId == 2011)
            {
                // Codes 2011 through 2018 (Company to Grade) all share one shape: rows of a single
                // table for the user's organisation where IsObsolete matches the false flag.
                string query = "select id as Value,Title as Text from sCommon.tCountryMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                // status.ToString() produces "False", and that text is what GetSqlParam receives
                // for the Bit parameter.
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if(EntityTypeId == 2012)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountryZoneMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2013)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountryClusterMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2014)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountrySectionMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 1014)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountrySubSectionMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2016)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountrySubSectionGroupMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2017)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountryLocationGroupMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2004)
            {
                string query = "select id as Value,Title as Text from sCommon.tEntityCountryLocationSubGroupMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2018)
            {
                // Code 2018 (Grade) reads from the sCompetency schema instead of sCommon, with the
                // same active-row filter.
                string query = "select id as Value,Title as Text from sCompetency.tProfileStatusMaster where  IsObsolete = @rIsObsolete and OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, status.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2019)
            {
                // From code 2019 on, the queries filter only by organisation, so rows are returned
                // whatever their obsolete state.
                string query = "select id as Value,Title as Text from sCommon.tAgeGroupMaster where OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2020)
            {
                string query = "select id as Value,Title as Text from sCommon.tLocationSubGroupMaster where OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2021)
            {
                string query = "select id as Value,Title as Text from sCommon.tStateMaster where OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }
            else if (EntityTypeId == 2022)
            {
                // Code 2022 (Visit Purpose) reads from the sExamination schema, filtered by
                // organisation only.
                string query = "select id as Value,Title as Text from sExamination.tCauseMaster where OrgId= @rOrgId";
                var LocSubGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) });
                Datalist = LocSubGroup;
            }

            // Returns the list from the matching branch, or null when the code matched none.
            // Callers that serialize the result therefore send null in that case.
            return Datalist;
        }
    }
}
