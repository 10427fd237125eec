/*
 * Runs the HR listing search, where one stored procedure receives every filter from a single
 * HRListing object and the rows come back as HRListing items. A name mapping for HRListing is
 * registered with clConn before the query runs, on a separate clConn instance. Failures are logged
 * and swallowed, and the method then returns null, exactly as it does for an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class HRListingDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public HRListingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// To get the HR listing based on the search parameters.
        /// </summary>
        /// <param name="HRListingSearchObject"></param>
        /// <returns></returns>
        public async Task<List<HRListing>> GetHRListingSearchList(HRListing HRListingSearchObject)
        {
            List<HRListing> HRListingListObject = new List<HRListing>();
            string StoredProc;
            StoredProc = "[sHrm].[pHRListingGet]";



            try
            {
                // The keys come from nameof, so renaming one of these HRListing properties renames
                // its key too. The paired strings are plain text and must be changed by hand.
                var customParameter = new Dictionary<string, string>()
                    {
                        { $"{nameof(HRListing.EmployeeId)}", "ParticipantSourceId" },
                        { $"{nameof(HRListing.EmployeeCode)}", "ParticipantCode" },
                        { $"{nameof(HRListing.EmployeeName)}", "ParticipantName" },
                        { $"{nameof(HRListing.StatusName)}", "Status" },
                        { $"{nameof(HRListing.OrganizationDepartmentId)}", "DepartmentId" },
                        { $"{nameof(HRListing.OrganizationDepartment)}", "Department" },
                        { $"{nameof(HRListing.EmployeeDesignationId)}", "DesignationId" },
                        { $"{nameof(HRListing.EmployeeDesignation)}", "Designation" },
                        { $"{nameof(HRListing.ProcessTypeId)}", "ProcessId" }

                    };
                clConnObj.customMapper<HRListing>(customParameter);

                // ParticipantCode and ParticipantName are dereferenced with ToString, so a null in
                // either throws before the procedure runs and leads to the null return. The
                // joining-date range uses CurrentDate as its start and UpdatedDateTime as its end,
                // both formatted by Common.ConvertDateToString. CreatedUserId is sent as @rUserId.
                IEnumerable<HRListing> items = await clConnObj.ExecuteSQLAsync<HRListing>(StoredProc, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HRListingSearchObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, HRListingSearchObject.DepartmentId.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HRListingSearchObject.ParticipantCode.ToString()),
              clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, HRListingSearchObject.ParticipantName.ToString()),
              clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, HRListingSearchObject.DesignationId.ToString()),
              clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, HRListingSearchObject.MainTypeId.ToString()),
              clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, HRListingSearchObject.StatusId.ToString()),
              clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, HRListingSearchObject.LocationId.ToString()),
              clConnObj.GetSqlParam("@rIsWildcardSearch", SqlDbType.Bit, HRListingSearchObject.IsWildcardSearch.ToString()),
              clConnObj.GetSqlParam("@rIsTemporary", SqlDbType.Bit, HRListingSearchObject.IsTemporaryRegistration.ToString()),
              clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, HRListingSearchObject.EmployeeStoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, HRListingSearchObject.FitUnfitId.ToString()),
              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, HRListingSearchObject.CreatedUserId.ToString()),
              clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.Date, Common.ConvertDateToString(HRListingSearchObject.CurrentDate)),
              clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.Date, Common.ConvertDateToString(HRListingSearchObject.UpdatedDateTime)),
                      clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, HRListingSearchObject.CompanyId.ToString()));




                HRListingListObject = items.ToList<HRListing>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Null signals both no matches and a failed call, so callers cannot tell them apart.
            if (HRListingListObject.Count > 0)
            {
                return HRListingListObject;
            }
            else
            {
                return null;
            }
        }
    }
}
