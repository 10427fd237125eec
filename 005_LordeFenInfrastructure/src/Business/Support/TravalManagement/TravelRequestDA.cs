/*
 * Writes and reads travel requests through stored procedures, running one procedure per method on
 * a newly built clConn. A request is saved with AddOrUpdateTravelRequest and then advanced through
 * its acknowledgement, declaration and vaccine/medicine steps by the three Update methods, each of
 * which sends the current step and draft flag. The user id for every write, and the organization
 * id for some calls, come from SecuritySession.UserProfile rather than from the argument. Every
 * method logs and swallows exceptions, returning a fallback value (0, null, a DataSet or an empty
 * detail object) instead of throwing. GetAllDetailsForTravelRequest turns a multi-table result
 * into one review object via DataTableExtensions.ToList.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.TravelManagement;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities;

namespace LordeFen.Infrastructure.Business.Support.TravalManagement
{
    public class TravelRequestDA
    {
        /// <summary>
        /// Kept so each data access can construct its own connection wrapper and helper from the
        /// same options.
        /// </summary>
        private IOptions<ConnectionStrings> _strConnectionString;
        private const string _pAddOrUpdateTravelRequest = "[sTravel].[pAddOrUpdateTravelRequest]";
        private const string _pUpdateTravelRequestAcknowledment = "[sTravel].[pUpdateTravelRequestAcknowledment]";
        private const string _pUpdateTravelRequestDeclaration = "[sTravel].[pUpdateTravelRequestDeclaration]";
        private const string _pUpdateTravelRequestVaccineAndMedicine = "[sTravel].[pUpdateTravelRequestVaccineAndMedicine]";
        private const string _pListTravelRequest = "[sTravel].[pListTravelRequest]";
        private const string _pGetTravelRequest = "[sTravel].[pGetTravelRequest]";
        private const string _pDeleteTravelRequest = "[sTravel].[pDeleteTravelRequest]";
        private const string _pGetEmployeeVaccineDetaillForTravel = "[sTravel].[pGetEmployeeVaccineDetaillForTravel]";
        private const string _pGetAllDetailsForTravelRequest = "[sTravel].[pGetAllDetailsForTravelRequest]";

        public TravelRequestDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each read constructs a new clConn, so no connection object is shared between calls or
        /// between parameters of one call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Each read constructs a new Core.Helper from the same connection options.
        /// </summary>
        private Core.Helper helperObj
        {
            get
            {
                return new Core.Helper(_strConnectionString);
            }
        }

        /// <summary>
        /// Saves a full TravelRequest and returns the procedure's scalar result as an int. A result
        /// of 0 is also what callers get after a logged exception.
        /// </summary>
        public async Task<int> AddOrUpdateTravelRequest(TravelRequest travelRequest)
        {
            int Result = 0;

            try
            {
                // The organization comes from SecuritySession.UserProfile, not from travelRequest,
                // so the row is saved under the signed-in user's organization. Each date is sent
                // as yyyy/MM/dd text only when it has a value that does not format as 1900/01/01.
                // Otherwise DBNull.Value.ToString() is passed, so that sentinel date is treated
                // the same as no date. Booleans go as their ToString text for the Bit parameters.
                var returnResult = await clConnObj.ExecuteSQLScalarAsync(_pAddOrUpdateTravelRequest, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, travelRequest.Id.ToString())
                                                                               , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
                                                                               , clConnObj.GetSqlParam("@rTravelAdvisoryId", SqlDbType.Int, travelRequest.TravelAdvisoryId.ToString())
                                                                               , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, travelRequest.ParticipantSourceId.ToString())
                                                                               , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, travelRequest.ParticipantSourceTypeId.ToString())
                                                                               , clConnObj.GetSqlParam("@rCostCentre", SqlDbType.NVarChar, travelRequest.CostCentre)
                                                                               , clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, travelRequest.CountryId.ToString())
                                                                               , clConnObj.GetSqlParam("@rDestinationCity", SqlDbType.NVarChar, travelRequest.DestinationCity)
                                                                               , clConnObj.GetSqlParam("@rPurposeOfTravel", SqlDbType.NVarChar, travelRequest.PurposeOfTravel)
                                                                               , clConnObj.GetSqlParam("@rTravelStartDate", SqlDbType.Date, (travelRequest.TravelStartDate.HasValue && travelRequest.TravelStartDate.Value.ToString("yyyy/MM/dd") != "1900/01/01") ? travelRequest.TravelStartDate.Value.ToString("yyyy/MM/dd") : System.DBNull.Value.ToString())
                                                                               , clConnObj.GetSqlParam("@rTravelEndDate", SqlDbType.Date, (travelRequest.TravelEndDate.HasValue && travelRequest.TravelEndDate.Value.ToString("yyyy/MM/dd") != "1900/01/01") ? travelRequest.TravelEndDate.Value.ToString("yyyy/MM/dd") : System.DBNull.Value.ToString())
                                                                               , clConnObj.GetSqlParam("@rAdditionalNotes", SqlDbType.NVarChar, travelRequest.AdditionalNotes)
                                                                               , clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, travelRequest.StatusId.ToString())
                                                                               , clConnObj.GetSqlParam("@rCurrentStep", SqlDbType.SmallInt, travelRequest.CurrentStep.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsSaveAsDraft", SqlDbType.Bit, travelRequest.IsSaveAsDraft.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, travelRequest.IsObsolete.ToString())
                                                                               , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                                                            );
                // A null scalar converts to 0. A value that cannot convert throws and is caught
                // below, which also leaves 0.
                Result = Convert.ToInt32(returnResult);

            }
            catch (Exception ex)
            {
                // The exception message is used as the log template, and the exception is not
                // rethrown.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Records the acknowledgement step. Here the organization id comes from the argument,
        /// while the user id still comes from the session.
        /// </summary>
        public async Task<int> UpdateTravelRequestAcknowledment(TravelRequestAcknowledment travelRequestAcknowledment)
        {
            int Result = 0;

            try
            {
                var returnResult = await clConnObj.ExecuteSQLScalarAsync(_pUpdateTravelRequestAcknowledment, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, travelRequestAcknowledment.Id.ToString())
                                                                               , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelRequestAcknowledment.OrgId.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsAcknowledged", SqlDbType.Bit, travelRequestAcknowledment.IsAcknowledged.ToString())
                                                                               , clConnObj.GetSqlParam("@rCurrentStep", SqlDbType.SmallInt, travelRequestAcknowledment.CurrentStep.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsSaveAsDraft", SqlDbType.Bit, travelRequestAcknowledment.IsSaveAsDraft.ToString())
                                                                               , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                                                            );
                Result = Convert.ToInt32(returnResult);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Same shape as the acknowledgement update, but it sends IsDeclaration instead of
        /// IsAcknowledged and reuses the TravelRequestAcknowledment model as its input.
        /// </summary>
        public async Task<int> UpdateTravelRequestDeclaration(TravelRequestAcknowledment travelRequestAcknowledment)
        {
            int Result = 0;

            try
            {
                var returnResult = await clConnObj.ExecuteSQLScalarAsync(_pUpdateTravelRequestDeclaration, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, travelRequestAcknowledment.Id.ToString())
                                                                               , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelRequestAcknowledment.OrgId.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsDeclaration", SqlDbType.Bit, travelRequestAcknowledment.IsDeclaration.ToString())
                                                                               , clConnObj.GetSqlParam("@rCurrentStep", SqlDbType.SmallInt, travelRequestAcknowledment.CurrentStep.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsSaveAsDraft", SqlDbType.Bit, travelRequestAcknowledment.IsSaveAsDraft.ToString())
                                                                               , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                                                            );
                Result = Convert.ToInt32(returnResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Sends no vaccine or medicine values, only the request id, organization, current step,
        /// draft flag and session user. Like the other updates, it returns 0 after a logged
        /// exception.
        /// </summary>
        public async Task<int> UpdateTravelRequestVaccineAndMedicine(TravelRequestAcknowledment travelRequestAcknowledment)
        {
            int Result = 0;

            try
            {
                var returnResult = await clConnObj.ExecuteSQLScalarAsync(_pUpdateTravelRequestVaccineAndMedicine, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, travelRequestAcknowledment.Id.ToString())
                                                                               , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelRequestAcknowledment.OrgId.ToString())
                                                                               , clConnObj.GetSqlParam("@rCurrentStep", SqlDbType.SmallInt, travelRequestAcknowledment.CurrentStep.ToString())
                                                                               , clConnObj.GetSqlParam("@rIsSaveAsDraft", SqlDbType.Bit, travelRequestAcknowledment.IsSaveAsDraft.ToString())
                                                                               , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                                                                            );
                Result = Convert.ToInt32(returnResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Lists requests in the session user's organization, filtered by participant, date range
        /// and status. The list is null, not empty, when the call fails.
        /// </summary>
        public async Task<List<ViewTravelRequest>?> ListTravelRequest(TravelRequestSearch travelRequestSearch)
        {
            List<ViewTravelRequest>? viewTravelRequests = null;
            try
            {
                // Dates follow the same rule as AddOrUpdateTravelRequest: a missing value or one
                // formatting as 1900/01/01 is sent as DBNull.Value.ToString().
                // travelRequestSearch.OrgId is not used here; the session's organization is bound
                // instead.
                var result = await clConnObj.ExecuteSQLAsync<ViewTravelRequest>(_pListTravelRequest, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, travelRequestSearch.ParticipantSourceId.ToString())
                                          , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, travelRequestSearch.ParticipantSourceTypeId.ToString())
                                          , clConnObj.GetSqlParam("@rTravelStartDate", SqlDbType.Date, (travelRequestSearch.TravelStartDate.HasValue && travelRequestSearch.TravelStartDate.Value.ToString("yyyy/MM/dd") != "1900/01/01") ? travelRequestSearch.TravelStartDate.Value.ToString("yyyy/MM/dd") : System.DBNull.Value.ToString())
                                          , clConnObj.GetSqlParam("@rTravelEndDate", SqlDbType.Date, (travelRequestSearch.TravelEndDate.HasValue && travelRequestSearch.TravelEndDate.Value.ToString("yyyy/MM/dd") != "1900/01/01") ? travelRequestSearch.TravelEndDate.Value.ToString("yyyy/MM/dd") : System.DBNull.Value.ToString())
                                          , clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, travelRequestSearch.StatusId.ToString())
                                          , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
                                          );
                viewTravelRequests = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return viewTravelRequests;
        }

        /// <summary>
        /// Reads one request by Id and the argument's OrgId. FirstOrDefault makes zero rows give
        /// null and ignores any rows after the first.
        /// </summary>
        public async Task<ViewTravelRequest?> GetTravelRequest(TravelRequestSearch travelRequestSearch)
        {
            ViewTravelRequest? viewTravelRequest = null;
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ViewTravelRequest>(_pGetTravelRequest, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, travelRequestSearch.Id.ToString())
                                          , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelRequestSearch.OrgId.ToString()));
                viewTravelRequest = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return viewTravelRequest;
        }

        /// <summary>
        /// Deletes by Id and the argument's OrgId and returns the procedure's scalar as an int, or
        /// 0 after a logged exception.
        /// </summary>
        public async Task<int> DeleteTravelRequest(TravelRequestSearch travelRequestSearch)
        {
            var ReturnCode = 0;
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(_pDeleteTravelRequest, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, travelRequestSearch.Id.ToString())
                                          , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelRequestSearch.OrgId.ToString()));
                ReturnCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        public async Task<List<EmployeeVaccinationDetail>?> GetEmployeeVaccineDetaillForTravel(TravelRequestSearch travelRequestSearch)
        {
            List<EmployeeVaccinationDetail>? employeeVaccinationDetails = null;
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<EmployeeVaccinationDetail>(_pGetEmployeeVaccineDetaillForTravel, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rTravelAdvisoryId", SqlDbType.Int, travelRequestSearch.Id.ToString())
                                          , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, travelRequestSearch.ParticipantSourceId.ToString())
                                          , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.SmallInt, travelRequestSearch.ParticipantSourceTypeId.ToString())
                                          , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                employeeVaccinationDetails = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeVaccinationDetails;
        }

        /// <summary>
        /// Runs the employee search with the caller's user and organization strings. It then adds
        /// an EncrypEmployeeId column to the first table, holding Common.Encode of each row's
        /// EmployeeId. If the procedure call fails, the empty DataSet created here is returned. A
        /// failure inside the loop returns the data set as modified so far.
        /// </summary>
        public async Task<DataSet> EmployeeSearchForTravel(string searchString, string UserId, string OrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sCommon].[EmployeeSearchForTravel]", CommandType.StoredProcedure
                 , clConnObj.GetSqlParam("@rSearchString", SqlDbType.NVarChar, searchString)
                 , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId)
                 , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId)
                 );
                // Indexing Tables[0] requires the result to contain at least one table. The
                // pattern test skips the column step when that table is null.
                if (ds.Tables[0] is System.Data.DataTable dataTable)
                {
                    // The column is added after loading, so its values have to be filled in row by
                    // row below.
                    dataTable.Columns.Add("EncrypEmployeeId", typeof(string));

                    foreach (System.Data.DataRow row in dataTable.Rows)
                    {
                        // The DataRow indexer needs an EmployeeId column and throws if it is
                        // absent, which ends in the catch block.
                        var employeeId = row["EmployeeId"]?.ToString();

                        row["EncrypEmployeeId"] = Common.Encode(employeeId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads every review section for one request from a single multi-result procedure. A new,
        /// empty TravelRequestAllDetail is returned rather than null when nothing is found or an
        /// error occurs.
        /// </summary>
        public async Task<TravelRequestAllDetail?> GetAllDetailsForTravelRequest(CommonTravelSearch commonTravelSearch)
        {
            DataSet ds = new DataSet();
            TravelRequestAllDetail? travelRequestAllDetail = new TravelRequestAllDetail();
            try
            {
                ds = await clConnObj.getDataSetAsync(_pGetAllDetailsForTravelRequest, CommandType.StoredProcedure
                      , clConnObj.GetSqlParam("@rId", SqlDbType.Int, commonTravelSearch.Id.ToString())
                      , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, commonTravelSearch.OrgId.ToString())
                     );
                // Everything depends on table 0 having a row. If the request row is missing, the
                // later tables are ignored even when they contain rows.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Table order is fixed: 0 is the request review, 1 the advisory review, 2
                    // vaccines, 3 medicines and 4 the declaration. Each Count check lets a shorter
                    // result leave the later members at their defaults.
                    if (ds.Tables.Count > 0)
                    {
                        // Only the first row of the request table is kept, and any further rows
                        // are dropped.
                        travelRequestAllDetail!.travelRequestReview = LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities.
                                                                       DataTableExtensions.ToList<TravelRequestReview>(ds.Tables[0])
                                                                                           .FirstOrDefault();
                    }
                    if (ds.Tables.Count > 1)
                    {
                        travelRequestAllDetail!.travelAdvisoryReview = LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities.
                                                     DataTableExtensions.ToList<TravelAdvisoryReview>(ds.Tables[1]).FirstOrDefault();
                    }
                    if (ds.Tables.Count > 2)
                    {
                        // The vaccine and medicine tables keep every row as a list. The other
                        // three sections keep only their first row.
                        travelRequestAllDetail!.travelRequestVaccineReview = LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities.
                                                                                DataTableExtensions.ToList<TravelRequestVaccineReview>(ds.Tables[2]);
                    }
                    if (ds.Tables.Count > 3)
                    {
                        travelRequestAllDetail!.travelRequestMedicineReview = LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities.
                                                                                DataTableExtensions.ToList<TravelRequestMedicineReview>(ds.Tables[3]);
                    }
                    if (ds.Tables.Count > 4)
                    {
                        travelRequestAllDetail!.travelRequestDeclarationReview = LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities.
                                            DataTableExtensions.ToList<TravelRequestDeclarationReview>(ds.Tables[4]).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // For example, if table 0 has a row and only three tables come back, the medicine and
            // declaration members stay at their defaults.
            return travelRequestAllDetail;
        }
    }
}
