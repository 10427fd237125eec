/*
 * Loads the lookup lists an employee detail form needs, in one database round trip. Fourteen
 * SELECT statements, each returning Id and Title from one master table, are joined into a single
 * batch. A matching list of map items tells the connection helper to turn each result set, in
 * order, into a list of integer-id/string-title pairs. Every statement drops obsolete rows, and
 * most also keep only rows from the current session user's organisation. The typed result sets are
 * then copied one by one into the named lists of one EmployeeAllDetailFormLists object, which is
 * returned.
 */
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
        /// <summary>
        /// Builds a new result object on each call. Any exception from the query or the copying is
        /// logged and rethrown, so callers still see the original failure.
        /// </summary>
        public async Task<EmployeeAllDetailFormLists> GetEmployeeDetailFormLists()
        {
            try
            {
                var formLists = new EmployeeAllDetailFormLists();
                // Each entry maps one result set, in batch order, to a ToList of
                // CommonIDTitle<int, string> stored in Object1, Object2 and so on. The position
                // here must match the position of the SELECT below, so adding, removing or
                // reordering a statement means changing this list at the same index.
                var _mapList = new List<MapItem>()
                {
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object1"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object2"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object3"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object4"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object5"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object6"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object7"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object8"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object9"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object10"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object11"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object12"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object13"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object14"),
                };

                // The statements are separated only by the leading space in each appended string,
                // so they run as one batch. A new statement needs the same leading space, or its
                // text runs into the previous statement.
                var sql = "select Id,Title from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tEmployeeTypeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // This statement and the gender, status, blood group and relationship statements
                // have no OrgId filter, so those lists are the same for every organisation. The
                // other nine statements are limited by @rOrgId.
                sql += " select Id,Title from sCommon.tProcessTypeMaster where IsObsolete = @rIsObsolete";
                sql += " select Id,Title from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
                // Statuses are narrowed by @rStatusTypeId instead of by organisation, so only rows
                // of the status type bound below reach StatusList.
                sql += " select Id,Title from sCommon.tStatusMaster where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId";
                sql += " select Id,Title from sHrm.tTargetGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tEmployeeCompanyMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tGradeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tEmployeeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sHrm.tEmployeeSubTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                sql += " select Id,Title from sCommon.tBloodGroupMaster where IsObsolete = @rIsObsolete";
                sql += " select Id,Title from sHrm.tDesignatedPositionMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
                // Relationship rows with ID 1 are left out in SQL, so RelationList never contains
                // that id, whatever the table holds.
                sql += " select Id,Title from sCommon.tRelationshipMaster where IsObsolete = @rIsObsolete AND ID NOT IN(1)";

                // Parameters are bound by name, so their order here does not matter. Each value is
                // passed as its ToString text with an explicit SqlDbType. @rIsObsolete is false,
                // so only rows whose IsObsolete bit is 0 come back. @rOrgId comes from the session
                // user's profile.
                var results = await clConnObj.ExecuteQueryMultipleAsync(sql, CommandType.Text, _mapList
                    , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rOrg1Id", SqlDbType.Int, 1.ToString())
                    , clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4.ToString()));

                // Object1 holds the first result set, departments. Each row is copied into a new
                // CommonIDTitle, so the returned lists are built here rather than handed over from
                // the mapped results.
                var tOrganizationDepartmentMaster = results.Object1;
                formLists.DepartmentList = new List<CommonIDTitle<int, string>>();
                // An empty result set leaves DepartmentList as an empty list, not null. The same
                // holds for every list below, because each list is created before its loop.
                foreach (var item in tOrganizationDepartmentMaster)
                {
                    formLists.DepartmentList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tEmployeeTypeGroupMaster = results.Object2;
                formLists.EmployeeTypeGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tEmployeeTypeGroupMaster)
                {
                    formLists.EmployeeTypeGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tEmployeeTypeMaster = results.Object3;
                formLists.EmployeeTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tEmployeeTypeMaster)
                {
                    formLists.EmployeeTypeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Result indexes follow the SQL order. Object4 is the fourth statement, process
                // types, which is also the first statement without an organisation filter.
                var tProcessTypeMaster = results.Object4;
                formLists.ProcessTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tProcessTypeMaster)
                {
                    formLists.ProcessTypeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tGenderMaster = results.Object5;
                formLists.GenderList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tGenderMaster)
                {
                    formLists.GenderList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Object6 is the sixth statement, the status query filtered by @rStatusTypeId, so
                // StatusList holds only that status type.
                var tStatusMaster = results.Object6;
                formLists.StatusList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tStatusMaster)
                {
                    formLists.StatusList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tTargetGroupMaster = results.Object7;
                formLists.TargetGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tTargetGroupMaster)
                {
                    formLists.TargetGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Property names do not always mirror table names. tEmployeeCompanyMaster fills
                // CompanyList here, and tRelationshipMaster fills RelationList at the end.
                var tEmployeeCompanyMaster = results.Object8;
                formLists.CompanyList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tEmployeeCompanyMaster)
                {
                    formLists.CompanyList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tGradeMaster = results.Object9;
                formLists.GradeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tGradeMaster)
                {
                    formLists.GradeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tEmployeeGroupMaster = results.Object10;
                formLists.EmployeeGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tEmployeeGroupMaster)
                {
                    formLists.EmployeeGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tEmployeeSubTypeMaster = results.Object11;
                formLists.EmployeeSubTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tEmployeeSubTypeMaster)
                {
                    formLists.EmployeeSubTypeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Object12 is the blood group statement, which has no organisation filter, so this
                // list is the same for every user.
                var tBloodGroupMaster = results.Object12;
                formLists.BloodGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tBloodGroupMaster)
                {
                    formLists.BloodGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                var tDesignatedPositionMaster = results.Object13;
                formLists.DesignatedPositionList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tDesignatedPositionMaster)
                {
                    formLists.DesignatedPositionList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Object14 is the last result set, from the relationship statement, and it already
                // excludes id 1.
                var tRelationshipMaster = results.Object14;
                formLists.RelationList = new List<CommonIDTitle<int, string>>();
                foreach (var item in tRelationshipMaster)
                {
                    formLists.RelationList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // All fourteen lists are set by this point, and any of them may be empty.
                return formLists;
            }
            catch (Exception ex)
            {
            	// Writes the exception and its message through the static Serilog logger before
            	// the rethrow.
            	Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace, so callers can still see which step
                // failed.
                throw;
            }
        }
    }
}
