/*
 * Builds the lookup lists for an appointment form in one batched SQL round trip: doctors at a
 * store sublocation, purposes, genders and visit types. Each result set is read, in order, into a
 * typed list on an AppointmentFormLists, and any failure is logged and rethrown.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
        public async Task<AppointmentFormLists> GetAppointmentFormLists(int StoreLocationId, bool IsObsolate, int OrgId)
        {
            try
            {
                AppointmentFormLists formLists = new AppointmentFormLists();

                // The order of these entries must match the order of the SELECT statements below,
                // because result set N is exposed as ObjectN on the dynamic result. Reordering
                // either one would feed rows into the wrong list.
                List<MapItem> mapList = new List<MapItem>
                {
                    new MapItem(typeof(DoctorList), "ToList", "Object1"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object2"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object3"),
                    new MapItem(typeof(CommonIDTitle<int, string>), "ToList", "Object4"),
                    
                };

                // The prefix is put in front of the name only when it is neither null nor empty.
                // ISNULL turns a null concatenation, such as a missing FirstName, into ''. A null
                // IsWellness counts as 0, so those doctors are kept.
                string query = @"select d.EmployeeId,  ISNULL(CASE  WHEN e.EmployeePrefix IS NULL OR e.EmployeePrefix = ''  THEN e.FirstName + ' ' + e.LastName ELSE e.EmployeePrefix + ' ' + e.FirstName + ' ' + e.LastName END,   '') AS Name from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id inner join sCwb.tDoctorStoreLocation S on d.EmployeeId = S.EmployeeId where S.SubLocationId = @rStoreLocationId and ISNULL(d.IsWellness, 0) = 0 and e.StatusId = 7";
                // Purposes come back with default entries first, and a null IsDefault is treated
                // as 0.
                query += @" select Id,Title,isnull(IsDefault,0) as IsDefault from sExamination.tCauseMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by isnull(IsDefault,0) desc";
                query += " select Id,Title from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
                // UNION merges the visit types of OrgId 1 with those of the caller's org and drops
                // duplicate Id/Title rows. The ORDER BY sorts the combined set by Title.
                query += " select Id,Title from sExamination.tVisitTypeMaster where IsObsolete = @rIsObsolete and OrgId = 1 union select Id,Title from sExamination.tVisitTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

                // Each value is sent as a string with an explicit SqlDbType. The bool becomes
                // "True" or "False" for the Bit parameter.
                var dynamicResult = await clConnObj.ExecuteQueryMultipleAsync(query, CommandType.Text, mapList, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolate.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                });

                // Every list is created before its loop, so an empty result set gives an empty
                // list rather than null.
                formLists.Doctors = new List<DoctorList>();
                foreach (var row in dynamicResult.Object1)
                {
                    formLists.Doctors.Add(new DoctorList
                    {
                        EmployeeId = row.EmployeeId,
                        Name = row.Name,

                    });
                }

                formLists.PurposeList = new List<CommonIDTitle<int, string>>();
                foreach (var row in dynamicResult.Object2)
                {
                    // Only purposes carry IsDefault. Gender and visit type rows set just Id and
                    // Title.
                    formLists.PurposeList.Add(new CommonIDTitle<int, string>
                    {
                        Id = row.Id,
                        Title = row.Title,
                        IsDefault = row.IsDefault,
                    });
                }

                formLists.GenderList = new List<CommonIDTitle<int, string>>();
                foreach (var row in dynamicResult.Object3)
                {
                    formLists.GenderList.Add(new CommonIDTitle<int, string>
                    {
                        Id = row.Id,
                        Title = row.Title
                    });
                }

                formLists.VisitTypeList = new List<CommonIDTitle<int, string>>();
                foreach (var row in dynamicResult.Object4)
                {
                    formLists.VisitTypeList.Add(new CommonIDTitle<int, string>
                    {
                        Id = row.Id,
                        Title = row.Title
                    });
                }

                return formLists;
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace after logging.
                Log.Error(ex, ex.Message);
                throw;
            }
        }

    }
}
