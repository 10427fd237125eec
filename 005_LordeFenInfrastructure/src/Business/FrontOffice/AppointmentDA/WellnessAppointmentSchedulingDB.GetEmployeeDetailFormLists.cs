/*
 * Loads fourteen Id/Title lookup lists for an employee detail form in one database round trip and
 * returns them together in an EmployeeAllDetailFormLists. The method builds one text batch of
 * fourteen SELECT statements, runs it through clConnObj.ExecuteQueryMultipleAsync with a single
 * shared parameter array, and copies each of Object1 to Object14 into the matching list. The code
 * relies on position: the n-th SELECT, the n-th MapItem and the property Object{n} all describe
 * the same list, so the three must be changed together. Most lists are scoped to the OrgId in the
 * current SecuritySession user profile. Failures are logged with Serilog and rethrown.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class WellnessAppointmentSchedulingDB
    {
        /// <summary>
        /// Returns a newly built object whose fourteen lists are all assigned, each holding copies
        /// of the Id and Title values read from the query results; when no form lists can be loaded
        /// the method throws rather than returning null.
        /// </summary>
        public async Task<EmployeeAllDetailFormLists> GetEmployeeDetailFormLists()
        {
            // Any exception raised while running the batch or copying rows goes to the catch
            // below, which logs it and rethrows it, so no partly filled result is ever returned.
            try
            {
                EmployeeAllDetailFormLists initailFormLists = new EmployeeAllDetailFormLists();

                // One MapItem is declared for each result set in the batch, all typed as
                // CommonIDTitle<int, string> with "ToList" and named Object1 to Object14. Adding a
                // fifteenth query needs a fifteenth MapItem here and a matching copy loop below,
                // otherwise the extra result set has no entry to map it.
                List<MapItem> lstEnvoyMapItem = new List<MapItem>()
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
                     new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object14")
                };
                // The statements are joined into one command text, each appended part starting
                // with a space so that it stays apart from the one before; every SELECT yields its
                // own result set, in the order it appears here.
                string proc = string.Empty;

                //1 DepartmentList
                proc = "select Id,Title from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //2 EmployeeTypeGroupList
                proc += " select Id,Title from sHrm.tEmployeeTypeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //3 EmployeeTypeList
                proc += " select Id,Title from sHrm.tEmployeeTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //4 ProcessTypeList
                proc += " select Id,Title from sCommon.tProcessTypeMaster where IsObsolete = @rIsObsolete";

                //5 GenderList
                proc += " select Id,Title from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";

                //6 StatusList
                proc += " select Id,Title from sCommon.tStatusMaster where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId";

                //7 TargetGroupList
                proc += " select Id,Title from sHrm.tTargetGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //8 CompanyList
                proc += " select Id,Title from sHrm.tEmployeeCompanyMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //9 GradeList
                proc += " select Id,Title from sHrm.tGradeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //10 EmployeeGroupList
                proc += " select Id,Title from sHrm.tEmployeeGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //11 EmployeeSubTypeList
                proc += " select Id,Title from sHrm.tEmployeeSubTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //12 BloodGroupList
                proc += " select Id,Title from sCommon.tBloodGroupMaster where IsObsolete = @rIsObsolete";

                //13 DesignatedPositionList
                proc += " select Id,Title from sHrm.tDesignatedPositionMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                //14 RelationList
                proc += " select Id,Title from sCommon.tRelationshipMaster where IsObsolete = @rIsObsolete AND ID NOT IN(1)";



                // The parameters are shared by the whole batch. @rIsObsolete is false, so every
                // list holds only rows not marked obsolete. @rOrgId comes from the session user's
                // OrgId. @rStatusTypeId is the Slot value of EnumStatusType and is read only by
                // the status query. Values are passed as strings together with their SqlDbType.
                var resultSet = await clConnObj.ExecuteQueryMultipleAsync(
                proc,
                System.Data.CommandType.Text,
                lstEnvoyMapItem,
                new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rOrg1Id", System.Data.SqlDbType.Int, "1"),
                clConnObj.GetSqlParam("@rStatusTypeId", System.Data.SqlDbType.Int, ((int)CommonTypes.EnumStatusType.Slot).ToString())
                       });


                // Each list is created before its loop, so a query that returns no rows leaves an
                // empty list rather than null. Department is the first SELECT, so it is read from
                // Object1.
                initailFormLists.DepartmentList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object1)
                {
                    initailFormLists.DepartmentList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Employee type groups come from the second SELECT, filtered by the session OrgId,
                // and are read from Object2.
                initailFormLists.EmployeeTypeGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object2)
                {
                    initailFormLists.EmployeeTypeGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Employee types come from the third SELECT and are scoped to the organisation in
                // the same way.
                initailFormLists.EmployeeTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object3)
                {
                    initailFormLists.EmployeeTypeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Process types are shared across organisations, because the fourth SELECT filters
                // only on IsObsolete and not on OrgId.
                initailFormLists.ProcessTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object4)
                {
                    initailFormLists.ProcessTypeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Genders also ignore OrgId and depend only on the IsObsolete filter.
                initailFormLists.GenderList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object5)
                {
                    initailFormLists.GenderList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Only statuses whose StatusTypeId matches the Slot status type reach this list,
                // because the sixth SELECT also filters on @rStatusTypeId.
                initailFormLists.StatusList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object6)
                {
                    initailFormLists.StatusList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Target groups, from the seventh SELECT, are scoped to the session OrgId.
                initailFormLists.TargetGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object7)
                {
                    initailFormLists.TargetGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Companies are read from Object8, which is the eighth SELECT against the employee
                // company table.
                initailFormLists.CompanyList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object8)
                {
                    initailFormLists.CompanyList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Grades, from the ninth SELECT, are limited to the current organisation.
                initailFormLists.GradeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object9)
                {
                    initailFormLists.GradeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Employee groups come from the tenth SELECT and are read from Object10.
                initailFormLists.EmployeeGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object10)
                {
                    initailFormLists.EmployeeGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Employee subtypes come from the eleventh SELECT and are scoped to the
                // organisation.
                initailFormLists.EmployeeSubTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object11)
                {
                    initailFormLists.EmployeeSubTypeList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Blood groups, like genders and process types, are not filtered by OrgId.
                initailFormLists.BloodGroupList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object12)
                {
                    initailFormLists.BloodGroupList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Designated positions are read from Object13 and are limited to the session
                // OrgId.
                initailFormLists.DesignatedPositionList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object13)
                {
                    initailFormLists.DesignatedPositionList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }


                // Relations come from the last SELECT, which also drops the row whose Id is 1
                // through NOT IN(1), so that Id can never appear in this list.
                initailFormLists.RelationList = new List<CommonIDTitle<int, string>>();
                foreach (var item in resultSet.Object14)
                {
                    initailFormLists.RelationList.Add(new CommonIDTitle<int, string>()
                    {
                        Id = item.Id,
                        Title = item.Title
                    });
                }

                // Only reached once all fourteen copy loops have finished, so every list property
                // on the result is assigned.
                return initailFormLists;
            }
            catch (Exception ex)
            {
                // The exception object is passed to Serilog as well as its message, so the stack
                // trace is kept in the log entry.
                Log.Error(ex, ex.Message);
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers still see the failure after it is logged.
                throw;
            }
        }
    }
}
