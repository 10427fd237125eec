/*
 * Data access for examinations: X-ray ILO readings, nursing listings and history, prescriptions,
 * incident photos, import templates, setup and parameter lookups, and general and vital template
 * results. Each method builds SqlParameter values through the shared clConnObj helper and runs one
 * stored procedure. LoadSetupGroupDropDownLists runs one parameterised SQL text instead, and
 * GetIncidentPhotos may run nothing. The result comes back as a DataSet, a typed list, a number or
 * nothing. Every public method catches any exception, logs it through Serilog and returns the
 * value it started with, so a caller cannot tell a failure from an empty result. The two
 * template-update methods serialise a list into one XML string, passed as @rStr, after escaping
 * free-text fields with ReplaceSpecialChar.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.Data;
using System.Text;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Returns one page of X-ray ILO readings for an examination within an organisation,
        /// filtered by reading and X-ray date strings; pi is the page index handed to the
        /// procedure, and any error yields an empty DataSet.
        /// </summary>
        public async Task<DataSet> BindXRayILOList(long ExaminationId, string ReadingDate, string XrayDate, int OrgId, int pi)
        {
            // Created up front so the method returns an empty, non-null DataSet when the call
            // throws.
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pBindXRayILOList]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rExaminationId", SqlDbType.Int, ExaminationId.ToString()));
                // ReadingDate is dereferenced here, so a null reading date throws; the exception
                // is caught below and the method returns the empty DataSet without querying.
                parameters.Add(clConnObj.GetSqlParam("@rReadingDate", SqlDbType.NVarChar, ReadingDate.ToString()));
                // XrayDate is passed as given, without the ToString call used for ReadingDate.
                parameters.Add(clConnObj.GetSqlParam("@rXrayDate", SqlDbType.NVarChar, XrayDate));
                parameters.Add(clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pi.ToString()));

                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                // Whatever tables the procedure returns replace the empty DataSet; the caller
                // reads them by position.
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                // Logging is the only reaction to a failure; nothing is rethrown, so callers must
                // treat an empty DataSet as both "no rows" and "error".
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads a single X-ray ILO record by its id, passed as a BigInt so the full long range is
        /// kept.
        /// </summary>
        public async Task<DataSet> GetXRayDetailsById(long xid)
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pBindXRayILOListById]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rXRayId", SqlDbType.BigInt, xid.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Links an examination to an other-stock issue, tagged with a record source type; the
        /// scalar the procedure returns is discarded, so the caller gets no confirmation beyond the
        /// absence of an exception in the log.
        /// </summary>
        public async Task SaveOtherStockOPDDetails(long ExaminationId, long OtherStockIssueId, short RecordSorceTypeId)
        {
            string spName = "[sExamination].[pSaveOtherStockOPDDetails]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rOtherStockIssueId", SqlDbType.BigInt, OtherStockIssueId.ToString()));
                // The short source type is sent as SmallInt, which matches its range of -32768 to
                // 32767.
                parameters.Add(clConnObj.GetSqlParam("@rRecordSorceTypeId", SqlDbType.SmallInt, RecordSorceTypeId.ToString()));

                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                await clConnObj.ExecuteSQLScalarAsync(spName, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs the prescription update procedure for one prescription id and ignores its scalar
        /// result; failures are only logged.
        /// </summary>
        public async Task UpdatePrescription(long PrescriptionId)
        {
            string spName = "[sExamination].[pUpdatePrescription]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, PrescriptionId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                await clConnObj.ExecuteSQLScalarAsync(spName, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Searches the nursing listing for a date, doctor, patient code or name, paged by
        /// PageIndex and limited to a store location.
        /// </summary>
        public async Task<DataSet> SearchNursingListing(Examination examination)
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pBindNursingListingNg]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                // Null search fields are replaced with empty strings so the procedure always
                // receives a value; for example, a search by patient name alone sends "" for date,
                // doctor and code.
                parameters.Add(clConnObj.GetSqlParam("@rSearchDate", SqlDbType.NVarChar, examination.SearchDate ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar, examination.Doctor ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rPatientCode", SqlDbType.NVarChar, examination.PatientCode ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, examination.PatientName ?? ""));
                // PageIndex and StoreLocationId are value fields on Examination, so they are
                // always sent, as 0 when unset.
                parameters.Add(clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examination.PageIndex.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examination.StoreLocationId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Synchronous, unlike its neighbours: marks the nursing listing entry for one examination
        /// through ExecuteNonQuerySQL, which is called with only the procedure name and parameters.
        /// </summary>
        public void UpdateNursingListing(Examination examination)
        {
            string spname = "[sExamination].[pUpdateNursingListing]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examination.ExaminationId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                clConnObj.ExecuteNonQuerySQL(spname, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Same search as SearchNursingListing but against the history procedure and with an upper
        /// date bound, so a date range can be queried.
        /// </summary>
        public async Task<DataSet> SearchNursingHistory(Examination examination)
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pBindNursingListingHistoryNg]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rSearchDate", SqlDbType.NVarChar, examination.SearchDate ?? ""));
                // SearchToDate follows the same null-to-empty rule as the other string filters.
                parameters.Add(clConnObj.GetSqlParam("@rSearchToDate", SqlDbType.NVarChar, examination.SearchToDate ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar, examination.Doctor ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rPatientCode", SqlDbType.NVarChar, examination.PatientCode ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, examination.PatientName ?? ""));
                parameters.Add(clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examination.PageIndex.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examination.StoreLocationId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }



        /// <summary>
        /// Loads the nursing prescription grid for one examination at one location.
        /// </summary>
        public async Task<DataSet> BindPrescription(Examination examination)
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pBindPrescriptionGridNursingNg]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examination.ExaminationId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examination.LocationId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Looks up the incident id linked to an examination and returns it as a long.
        /// </summary>
        public async Task<long> GetIncidetntIdByExaminationId(long ExaminationId)
        {
            // Stays 0 when the call fails, so 0 doubles as "no incident" and "error".
            long AccidentId = 0;
            string spname = "[sExamination].[pGetIncidetntIdByExaminationId]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                // Convert.ToInt64 turns a null scalar (no row) into 0; a DBNull scalar makes it
                // throw, which is caught and also leaves 0.
                AccidentId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(spname, System.Data.CommandType.StoredProcedure, params1));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AccidentId;
        }

        /// <summary>
        /// Returns the photos for an incident, choosing the stored procedure by the configured
        /// upload storage.
        /// </summary>
        public async Task<DataSet> GetIncidentPhotos(long AccidentId, bool ReadPermission, bool DeletePermission)
        {
            DataSet ds = new DataSet();
            // Left empty when no storage branch matches, which later suppresses the database call.
            string spname = "";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                // The null-conditional ToString keeps a missing configuration value as null
                // instead of throwing.
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
                // A missing setting is treated the same as "Local Drive", so local storage is the
                // default.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    spname = "[sExamination].[pGetIncidentPhotosNg_new]";
                    parameters.Add(clConnObj.GetSqlParam("@rAccidentId", SqlDbType.BigInt, AccidentId.ToString()));
                    // The read and delete flags are only sent to the local-drive procedure;
                    // ToString gives "True" or "False" for the Bit parameters.
                    parameters.Add(clConnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit, ReadPermission.ToString()));
                    parameters.Add(clConnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, DeletePermission.ToString()));
                }
                else if (UploadConfiguration == "Azure")
                {
                    // The Azure procedure takes the incident id alone; the permission flags are
                    // not used on this path.
                    spname = "[sExamination].[pGetAzureAccidentPhotos]";
                    parameters.Add(clConnObj.GetSqlParam("@rAccidentId", SqlDbType.BigInt, AccidentId.ToString()));
                }
                // Any other configuration value leaves spname empty, so no query runs and the
                // caller receives an empty DataSet.
                if (spname != "")
                {
                    SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                    ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads the parameters defined for one test within an organisation.
        /// </summary>
        public async Task<DataSet> GetTestParameterByTestId(int TestId, int OrgId)
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pGetTestParameterByTestId]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the examination import template; the procedure takes no parameters, so an empty
        /// array is passed.
        /// </summary>
        public async Task<DataSet> GetExaminationImportTemplate()
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pGetExaminationImportTemplate]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the contract examination import template, also with an empty parameter array.
        /// </summary>
        public async Task<DataSet> GetContractExaminationImportTemplate()
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pGetContractExaminationImportTemplate]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Parameterless overload that reads the import variant of the parameter list; the overload
        /// taking OrgId reads a different procedure scoped to one organisation.
        /// </summary>
        public async Task<DataSet> GetExaminationParameterList()
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pGetExaminationParameterListImport]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Organisation-scoped examination parameter list, distinct from the import list returned
        /// by the parameterless overload.
        /// </summary>
        public async Task<DataSet> GetExaminationParameterList(int OrgId)
        {
            DataSet ds = new DataSet();
            string spname = "[sExamination].[pGetExaminationParameterList]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Looks up employee codes for an organisation by the given code string.
        /// </summary>
        public async Task<DataSet> GetEmployeeCode(int OrgId, string Code)
        {
            DataSet ds = new DataSet();
            List<SqlParameter> ls = new List<SqlParameter>();
            string spname = "[sExamination].[pGetExaminationEmployeeCodeList]";
            try
            {
                ls.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                // Code is passed without a null check, unlike the nursing search filters.
                ls.Add(clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code));

                SqlParameter[] parms = ls.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Looks up employee locations for an organisation from the given locations string.
        /// </summary>
        public async Task<DataSet> GetLocations(int OrgId, string Locations)
        {
            DataSet ds = new DataSet();
            List<SqlParameter> ls = new List<SqlParameter>();
            string spname = "[sExamination].[pGetExaminationEmployeeLocationsList]";
            try
            {
                ls.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                ls.Add(clConnObj.GetSqlParam("@rLocations", SqlDbType.NVarChar, Locations));

                SqlParameter[] parms = ls.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Get locations and subLocations
        /// </summary>
        public async Task<List<SelectListItem>> GetLocationSubLocationList(int orgId, int locationId)
        {
            // Stays empty if the query throws, including when the session profile cannot be read.
            List<SelectListItem> selectLocation = new List<SelectListItem>();
            string spname = "[sCommon].[pUserLocationListGetById]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                // locationId is passed as an int, not as a string like the other parameters.
                parameters.Add(clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                // ExecuteSQLAsync maps each returned row onto a SelectListItem, so the procedure's
                // column names have to match that type's properties.
                var existComponent = await clConnObj.ExecuteSQLAsync<SelectListItem>(spname, System.Data.CommandType.StoredProcedure, params1);
                selectLocation = existComponent.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectLocation;
        }
        /// <summary>
        /// Looks up employee setup entries for an organisation, filtered by a setup string and a
        /// main type id.
        /// </summary>
        public async Task<DataSet> GetSetup(int OrgId, string SetupStr, int maintypeid)
        {
            DataSet ds = new DataSet();
            List<SqlParameter> ls = new List<SqlParameter>();
            string spname = "[sExamination].[pGetExaminationEmployeeSetupList]";
            try
            {
                ls.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
                // SetupStr.ToString() throws on null; the exception is caught and an empty DataSet
                // returned.
                ls.Add(clConnObj.GetSqlParam("@rSetupStr", SqlDbType.NVarChar, SetupStr.ToString()));
                ls.Add(clConnObj.GetSqlParam("@rmaintypeid", SqlDbType.Int, maintypeid.ToString()));

                SqlParameter[] parms = ls.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the employee parameter list; it takes no filters, not even an organisation.
        /// </summary>
        public async Task<DataSet> GetParameterDS()
        {
            DataSet ds = new DataSet();
            List<SqlParameter> ls = new List<SqlParameter>();
            string spname = "[sExamination].[pGetExaminationEmployeeParameterList]";
            try
            {
                SqlParameter[] parms = ls.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Loads the result rows of one general template for one examination, mapped onto
        /// GeneralTemplateResultLis.
        /// </summary>
        public async Task<List<GeneralTemplateResultLis>> BindGeneralTemplateDetails(int GeneralTemplateId, long ExaminationId)
        {
            DataSet ds = new DataSet();
            List<GeneralTemplateResultLis> GeneralTemplateResultLis = new List<GeneralTemplateResultLis>();
            List<SqlParameter> ls = new List<SqlParameter>();
            string spname = "[sExamination].[pBindGeneralTemplateResultLists_New]";
            try
            {
                ls.Add(clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, GeneralTemplateId.ToString()));
                // The examination id is sent as the procedure's source id.
                ls.Add(clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ExaminationId.ToString()));
                SqlParameter[] parms = ls.ToArray<SqlParameter>();
                var existComponent = await clConnObj.ExecuteSQLAsync<GeneralTemplateResultLis>(spname, System.Data.CommandType.StoredProcedure, parms);
                GeneralTemplateResultLis = existComponent.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return GeneralTemplateResultLis;
        }


        /// <summary>
        /// Saves general template results from a caller-built XML string and returns the
        /// procedure's Result value, or 0.
        /// </summary>
        public async Task<int> SaveGeneralTemplateResult(string strXML)
        {
            string spname = "[sExamination].[pUpdateGeneralTemplateExaminationDetail]";
            var Result = 0;
            List<SqlParameter> ls = new List<SqlParameter>();
            try
            {
                // The XML is passed as given; no escaping is done here, unlike in
                // UpdateGeneralTemplateDetail.
                ls.Add(clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, strXML));
                SqlParameter[] parms = ls.ToArray<SqlParameter>();

                var existComponent = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, parms);
                // All three checks guard the indexing below, so a call that returns no table or no
                // row leaves Result at 0.
                if (existComponent.Tables != null && existComponent.Tables.Count > 0 && existComponent.Tables[0].Rows.Count > 0)
                {
                    // The value goes through ToString first, so a DBNull becomes "" and
                    // Convert.ToInt32 throws a FormatException; that is caught and the method
                    // returns 0, as it does when the Result column is missing.
                    Result = Convert.ToInt32(existComponent.Tables[0].Rows[0]["Result"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Fills a setup-group drop-down for a main type within the session's organisation, using
        /// inline parameterised SQL rather than a stored procedure.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadSetupGroupDropDownLists(int MainTypeId)
        {
            List<CommonIDTitle<int, string>> getDropDownLists = new List<CommonIDTitle<int, string>>();
            try
            {
                CommonIDTitle<int, string> getDropDownList = new CommonIDTitle<int, string>();
                // Only non-obsolete groups are returned, highest OrderIndex first; each row's Id
                // and Title map onto CommonIDTitle.
                string spname = @"select Id,Title from sExamination.tSetupGroupMaster where IsObsolete = @rIsObsolete and MainTypeId = @rMainTypeId and OrgId = @rOrgId order by OrderIndex desc";
                List<SqlParameter> parameters = new List<SqlParameter>();
                // The organisation comes from the security session, not from a parameter, so
                // results follow the signed-in user.
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, 0));
                parameters.Add(clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                // CommandType.Text is required because spname holds SQL text here, not a procedure
                // name.
                var existComponent = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(spname, System.Data.CommandType.Text, params1);
                getDropDownLists = existComponent.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return getDropDownLists;
        }

        /// <summary>
        /// Loads the examination main-type drop-down data for an organisation, user and store
        /// location.
        /// </summary>
        public async Task<DataSet> BindDropDownsExaminationNWantOpd(int orgid, long UserId, int StoreLocationId)
        {
            DataSet ds = new DataSet();
            string spname = "sExamination.pExaminationMainTypeGetNWantOpd";
            List<SqlParameter> parameters = new List<SqlParameter>();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));

                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<List<GeneralTemplateParameter>> GetGeneralTemplateUpdateDetail(GeneralTemplateParameter TestRequestDetailsData, string str)
        {
            List<GeneralTemplateParameter> TestRequestDetailsList = new List<GeneralTemplateParameter>();
            string spname = "[sExamination].[pGeneralTemplateUpdateGet]";
            try
            {
                // Pairs ExaminationId with SourceId, TestName with GeneralTemplate and
                // ParameterName with Parameter, so rows whose names differ between the result set
                // and GeneralTemplateParameter can still be mapped.
                var customPropertyMappings = new Dictionary<string, string> {
                {
                    "ExaminationId","SourceId"
                },
                {
                    "TestName","GeneralTemplate"
                },
                {
                    "ParameterName","Parameter"
                }
                };
                // The mapping is registered on clConnObj before the query, so it is in place when
                // ExecuteSQLAsync maps the rows.
                clConnObj.customMapper<GeneralTemplateParameter>(customPropertyMappings);

                var parameters = new List<SqlParameter>();
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestRequestDetailsData.OrgId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, TestRequestDetailsData.StoreLocationId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, TestRequestDetailsData.MainTypeId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, TestRequestDetailsData.SetupId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, TestRequestDetailsData.DepartmentId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, TestRequestDetailsData.GeneralTemplateId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rGeneralTemplateParameterId", SqlDbType.Int, TestRequestDetailsData.GeneralTemplateParameterId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rStatus", SqlDbType.NVarChar, TestRequestDetailsData.Status));
                parameters.Add(clConnObj.GetSqlParam("@rParameterValue", SqlDbType.NVarChar, TestRequestDetailsData.ParameterValue));
                parameters.Add(clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, TestRequestDetailsData.EmployeeStoreLocationId.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rIsAbnormal", SqlDbType.Int, TestRequestDetailsData.IsAbnormal.ToString()));
                parameters.Add(clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, str));
                // The dates are turned into strings by Common.ConvertDateToString before being
                // bound as Date parameters.
                parameters.Add(clConnObj.GetSqlParam("@rFromdate", SqlDbType.Date, Common.ConvertDateToString(TestRequestDetailsData.Fromdate)));
                parameters.Add(clConnObj.GetSqlParam("@rTodate", SqlDbType.Date, Common.ConvertDateToString(TestRequestDetailsData.Todate)));
                // ParticipantCode and ParticipantName feed the procedure's code and name filters.
                parameters.Add(clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, TestRequestDetailsData.ParticipantCode));
                parameters.Add(clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, TestRequestDetailsData.ParticipantName));
                parameters.Add(clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, TestRequestDetailsData.CompanyId.ToString()));
                var existComponent = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameter>(spname, System.Data.CommandType.StoredProcedure, parameters.ToArray());
                TestRequestDetailsList = existComponent.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return TestRequestDetailsList;
        }

        /// <summary>
        /// Writes general template results back in one call by serialising the list to XML; returns
        /// the procedure's scalar converted to int, or 0.
        /// </summary>
        public async Task<int> UpdateGeneralTemplateDetail(List<GeneralTemplateParameter> objList)
        {
            int Result = 0;
            try
            {
                StringBuilder sb = new StringBuilder();
                // Root element; an empty list still produces "<Examinations></Examinations>" and
                // is sent to the procedure.
                sb.Append("<Examinations>");
                foreach (var TestRequestDetail in objList)
                {
                    sb.Append("<TestRequestDetail>");
                    // Result and Remark are the free-text fields, so only they go through
                    // ReplaceSpecialChar; a null Result concatenates as nothing and gives
                    // "<ServiceValue></ServiceValue>".
                    sb.Append("<ServiceValue>" + ReplaceSpecialChar(TestRequestDetail.Result) + "</ServiceValue>");
                    // GeneralTemplateDetailId is written under the element name
                    // TestRequestDetailId, which is the name the procedure reads.
                    sb.Append("<TestRequestDetailId>" + TestRequestDetail.GeneralTemplateDetailId.ToString() + "</TestRequestDetailId>");
                    sb.Append("<Remark>" + ReplaceSpecialChar(TestRequestDetail.Remark) + "</Remark>");
                    sb.Append("</TestRequestDetail>");
                }
                sb.Append("</Examinations>");
                var str = sb.ToString();
                string spname = "[sExamination].[pUpdateGeneralTemplateExaminationDetail]";
                // Same procedure as SaveGeneralTemplateResult, but read as a scalar instead of
                // through a DataSet.
                var existComponent = await clConnObj.ExecuteSQLScalarAsync(spname, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, str)
                    );
                // A null scalar converts to 0; a non-numeric one throws, is logged, and also
                // leaves 0.
                Result = Convert.ToInt32(existComponent);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Replaces the five XML-special characters with '#'-prefixed tokens so free text cannot
        /// break the XML built by UpdateGeneralTemplateDetail. For example, "a&lt;b &amp; c"
        /// becomes "a#lt;b #amp; c". Null is returned unchanged.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            if (str != null)
            {
                // The ampersand is replaced first; none of the later replacement tokens contains
                // '&', so no text is replaced twice.
                str = str.Replace("&", "#amp;");
                str = str.Replace(">", "#gt;");
                str = str.Replace("\"", "#quot;");
                str = str.Replace("<", "#lt;");
                str = str.Replace("'", "#39;");
            }
            return str;
        }



        /// <summary>
        /// Saves vital measurements for several examinations in one call by serialising them to
        /// XML, one VitalDetail element per examination; returns the procedure's scalar as int, or
        /// 0.
        /// </summary>
        public async Task<int> UpdateVitalTemplateDetail(List<Examination> objList)
        {
            int Result = 0;
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<Examinations>");
                foreach (var Examination in objList)
                {
                    sb.Append("<VitalDetail>");
                    // Numeric vitals are written with plain ToString and are not passed through
                    // ReplaceSpecialChar.
                    sb.Append("<ExaminationId>" + Examination.ExaminationId.ToString() + "</ExaminationId>");
                    // Each value's ToString output is sent as is, so the procedure receives the
                    // number in the format ToString produces.
                    sb.Append("<Height>" + Examination.Height.ToString() + "</Height>");
                    sb.Append("<BodyWeight>" + Examination.BodyWeight.ToString() + "</BodyWeight>");
                    sb.Append("<Pulse>" + Examination.Pulse.ToString() + "</Pulse>");
                    sb.Append("<Temperature>" + Examination.Temperature.ToString() + "</Temperature>");
                    sb.Append("<BloodPressureSystolic>" + Examination.BloodPressureSystolic.ToString() + "</BloodPressureSystolic>");
                    sb.Append("<BloodPressureDiastolic>" + Examination.BloodPressureDiastolic.ToString() + "</BloodPressureDiastolic>");
                    sb.Append("<Respiration>" + Examination.Respiration.ToString() + "</Respiration>");
                    sb.Append("<ChestExpansion>" + Examination.ChestExpansion.ToString() + "</ChestExpansion>");
                    sb.Append("<ChestExpansionInhalation>" + Examination.ChestExpansionInhalation.ToString() + "</ChestExpansionInhalation>");
                    sb.Append("<ChestExpansionExhalation>" + Examination.ChestExpansionExhalation.ToString() + "</ChestExpansionExhalation>");
                    sb.Append("<AbdominalGirth>" + Examination.AbdominalGirth.ToString() + "</AbdominalGirth>");
                    sb.Append("<ElbowWidth>" + Examination.ElbowWidth.ToString() + "</ElbowWidth>");
                    sb.Append("<Waist>" + Examination.Waist.ToString() + "</Waist>");
                    sb.Append("<Hip>" + Examination.Hip.ToString() + "</Hip>");
                    sb.Append("</VitalDetail>");
                }
                sb.Append("</Examinations>");
                var str = sb.ToString();
                // The whole batch is sent as one @rStr string; how it is applied is decided by the
                // procedure.
                string spname = "[sExamination].[pUpdateVitalTemplateExaminationDetail]";
                var existComponent = await clConnObj.ExecuteSQLScalarAsync(spname, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, str)
                    );
                // Convert.ToInt32 turns a null scalar into 0, which is also what the method
                // returns on error.
                Result = Convert.ToInt32(existComponent);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Deletes one incident photo within the session's organisation and returns whatever
        /// DataSet the procedure produces.
        /// </summary>
        public async Task<DataSet> DeleteIncidentPhoto(int photoid)
        {
            string spname = "[sExamination].[pDeleteIncidentPhotoById]";
            List<SqlParameter> parameters = new List<SqlParameter>();
            DataSet ds = new DataSet();
            try
            {
                parameters.Add(clConnObj.GetSqlParam("@rPhotoId", SqlDbType.Int, photoid.ToString()));
                // The organisation id comes from the session, so the photo id is sent together
                // with the signed-in user's organisation.
                parameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                SqlParameter[] params1 = parameters.ToArray<SqlParameter>();
                ds = await clConnObj.getDataSetAsync(spname, System.Data.CommandType.StoredProcedure, params1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

    }
}
