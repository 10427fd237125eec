/*
 * Reads the biomedical waste dashboard data: a vendor pick list for the signed-in user's location,
 * a multi-table DataSet and a typed list of collection rows. Both dashboard reads send the same
 * five filter parameters built by DashboardParameters, so a change to the filters there reaches
 * both procedures.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public partial class BioMedicalWasteDB
    {
        const string _BioMedicalWasteDashboardGet = "[sSupport].[pBioMedicalWasteDashboardGet]";
        const string _BioMedicalWasteCollectionGet = "[sSupport].[pBioMedicalWasteCollectionGet]";

        /// <summary>
        /// The vendors of the signed-in user's location, as the waste screens list them.
        /// </summary>
        public async Task<List<SelectListItem>> BioMedicalVendorMasterList()
        {
            // Only rows whose Obsolete flag equals the bit parameter are listed, and that
            // parameter is set to false below. The location comes from the session profile, not
            // from an argument.
            string sqlVendors = "SELECT Name AS Text, Id AS Value  FROM [ORG].[mBioMedicalWaste] WHERE (Obsolete = @rObsolete) and (SubLocationId = @rLocationId) ORDER BY Text asc";
            IEnumerable<SelectListItem> selectList = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlVendors, CommandType.Text,
                clConnObj.GetSqlParam("@rObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
            return selectList.ToList();
        }

        /// <summary>
        /// The dashboard's tables: totals, monthly waste, monthly cost, categories, vendor waste, vendor cost, sub-locations.
        /// </summary>
        public Task<DataSet> GetBioMedicalWasteDashboardData(BioMedicalWasteDashboardRequest request)
        {
            // The task is returned without being awaited, so a database error surfaces only where
            // the caller awaits it.
            return clConnObj.getDataSetAsync(_BioMedicalWasteDashboardGet, CommandType.StoredProcedure, DashboardParameters(request));
        }

        public async Task<List<BioMedicalWasteCollectionResponse>> GetBioMedicalWasteCollectionData(BioMedicalWasteDashboardRequest request)
        {
            var rows = await clConnObj.ExecuteSQLAsync<BioMedicalWasteCollectionResponse>(_BioMedicalWasteCollectionGet, CommandType.StoredProcedure, DashboardParameters(request));
            return rows.ToList();
        }

        /// <summary>
        /// Builds a new array on each call, because a SqlParameter can belong to only one command's
        /// parameter collection at a time. Null dates go to the database as DBNull. A store
        /// location or org of zero or less falls back to the session profile, so a StoreLocationId
        /// of 0 with a profile value of 12 sends 12.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlParameter[] DashboardParameters(BioMedicalWasteDashboardRequest request)
        {
            return new[]
            {
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (object)request.FromDate ?? DBNull.Value),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (object)request.ToDate ?? DBNull.Value),
                clConnObj.GetSqlParam("@rAgencyId", SqlDbType.Int, request.AgencyId),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, request.StoreLocationId > 0 ? request.StoreLocationId : SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId > 0 ? request.OrgId : SecuritySession.UserProfile.OrgId)
            };
        }
    }
}
