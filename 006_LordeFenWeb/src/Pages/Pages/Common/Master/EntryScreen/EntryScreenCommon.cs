/*
 * Supplies the drop-down data for the entity entry screens: two fixed option lists built in code,
 * and one database lookup that returns id/title pairs for a chosen entity type. Both page models
 * create an instance on each property read and pass in the connection settings they resolved.
 * LoadEntity opens a fresh clConn on every read of clConnObj and scopes each query to the
 * signed-in user's organisation from SecuritySession. The numeric values in GetEntityTypeList are
 * the keys LoadEntity switches on, so the two must be kept in step.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryScreen
{
    public class EntryScreenCommon
    {
        /// <summary>
        /// Connection settings handed in by the caller and passed unchanged to every clConn that
        /// clConnObj builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EntryScreenCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn each time it is read, so every LoadEntity branch works through its
        /// own instance rather than a shared one.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the entity-type choices, whose values are the type ids LoadEntity branches on;
        /// for example, picking Business sends 2012, which runs Query.GetBusiness. A flag of 1
        /// makes the pre-selected, empty-valued first entry read -All- for filtering, and any other
        /// flag makes it read -Select-.
        /// </summary>
        public List<SelectListItem> GetEntityTypeList(int flag)
        {
            List<SelectListItem> list = new List<SelectListItem>() {new SelectListItem(){ Text = flag==1?"-All-":"-Select-",Value ="",Selected=true},
            new SelectListItem(){ Text ="Business",Value ="2012"}, new SelectListItem(){ Text ="Sub Business",Value ="2013"},
            new SelectListItem(){ Text ="Sub Location",Value ="1014"}, new SelectListItem(){ Text ="Function",Value ="2016"},
             new SelectListItem(){ Text ="Organization",Value ="2010"}
            };

            return list;
        }
        /// <summary>
        /// Returns the fixed designation choices and uses the same -All-/-Select- rule for the
        /// first entry as GetEntityTypeList. The ids are not in display order (Site Doctor is 9 and
        /// comes right after Doctor 3), so code that matches on them should use Value, not
        /// position.
        /// </summary>
        public List<SelectListItem> GetDesignationList(int flag)
        {
            List<SelectListItem> list = new List<SelectListItem>() {new SelectListItem(){ Text = flag==1?"-All-":"-Select-",Value ="",Selected=true},
                new SelectListItem(){ Text ="Business Head",Value ="1"},new SelectListItem(){ Text ="Business HR Head",Value ="2"},new SelectListItem{Text ="Doctor",Value ="3"},
                new SelectListItem(){ Text ="Site Doctor",Value ="9"}, new SelectListItem(){ Text ="Central Doctor",Value ="10"},
                new SelectListItem(){ Text ="Central SPOC",Value ="4"},new SelectListItem{Text ="Site SPOC", Value ="5"},new SelectListItem{ Text ="Central Medical Team",Value ="6"},
                new SelectListItem{Text ="Site Medical Team",Value ="7"}, new SelectListItem(){ Text ="Other",Value ="8"},
                new SelectListItem(){Text = "Central Counselling Team", Value="11" },
                new SelectListItem() {Text = "Central Counselling Team - Dietician", Value = "12" }
            };
            return list;
        }
        public async Task<List<SelectListItem>> LoadEntity(long EntityTypeId)
        {
            // Stays false for every branch and is sent as its ToString form, "False", because
            // GetSqlParam takes the value as a string.
            bool bIsObsolete = false;
            // Declared dynamic and left null until a branch assigns it, so an EntityTypeId with no
            // branch returns null rather than an empty list.
            dynamic List = null;
            if (EntityTypeId == 2010)
            {
                // The organisation type lists the user's own company by matching the row Id
                // against OrgId, rather than filtering on an OrgId column.
                string query = @" select id as Value,Title as Text from sCommon.tCompanyInformation where Id= @rOrgId";
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2011)
            {
                // The named queries in Query all take the same two parameters, so adding a type
                // means adding a branch that sends the same pair.
                string query = Query.GetLocation;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2012)
            {
                string query = Query.GetBusiness;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2013)
            {
                string query = Query.GetSubBusiness;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2014)
            {
                string query = Query.GetSublocation;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 1014)
            {
                // 1014 is the Sub Location value that GetEntityTypeList offers; the separate 2014
                // branch runs Query.GetSublocation and is not offered in that list.
                string query = Query.GetGroupsub_Location;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2016)
            {
                string query = Query.GetDepartment;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2017)
            {
                string query = Query.GetGroupsub_Department;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2004)
            {
                string query = Query.GetOccupation;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2018)
            {
                string query = Query.GetCompanyInformation;
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bIsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            else if (EntityTypeId == 2019)
            {
                // Age groups are filtered on an OrgId column and take no obsolete flag.
                string query = @"select id as Value,Title as Text from sCommon.tAgeGroupMaster where OrgId= @rOrgId";
                List = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }

            return List;
        }
    }
}
