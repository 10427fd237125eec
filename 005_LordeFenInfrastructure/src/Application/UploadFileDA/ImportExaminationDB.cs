/*
 * Wraps the SQL Server stored procedures behind the examination import flow. These cover
 * validating an uploaded batch, clearing earlier test results, importing general, audiometry and
 * pulmonary data, looking up height and age for pulmonary rows, and reading or deleting import
 * records. Each method builds its parameters through clConnObj, passing every value as a string
 * with its SqlDbType, runs a procedure and maps the first row, the row list or the scalar result.
 * The batch itself travels unchanged as the XML string in @rXmlDoc. Failures are logged through
 * Serilog and not rethrown, so callers get a default value (an empty ImportFile, 0 or null)
 * instead of an exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.UploadFileBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Application.UploadFileDA
{
    public class ImportExaminationDB
    {
        /// <summary>
        /// Connection options kept so that a fresh clConn can be built whenever one is needed.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public ImportExaminationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read constructs a new clConn from the stored options, so every GetSqlParam and
        /// Execute call in a method works on its own instance and nothing is cached between calls.
        /// </summary>
        clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// To Validate Import Examination File
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="XmlString"></param>
        /// <param name="UserId"></param>
        /// <param name="StoreLocationId"></param>
        /// <param name="SetupId"></param>
        /// <param name="locationId"></param>
        /// <param name="ValidationId"></param>
        /// <returns></returns>
        public async Task<ImportFile> ValidateImportExamination(int orgId, string XmlString, long UserId, int StoreLocationId, int SetupId, int locationId, int ValidationId)
        {
            var Spname = string.Empty;
            ImportFile ImportData = new ImportFile();
            // ValidationId picks the procedure: 1 checks a general examination file, 2 an
            // audiometry file, and any other value, for example 0 or 3, falls through to the
            // pulmonary check.
            if (ValidationId == 1)
            {
                Spname = "sExamination.pValidateImportExamination";
            }
            else if(ValidationId == 2)
            {
                Spname = "[sExamination].[pValidateImportAudioMetryExamination]";
            }
            else
            {
                Spname = "[sExamination].[pValidateImportPulmonaryExamination]";
            }
            try
            {
                // Only the first row is kept. If the procedure returns no rows, FirstOrDefault
                // yields null. If it throws, the empty ImportFile created above is returned
                // instead.
                ImportData = (await clConnObj.ExecuteSQLAsync<ImportFile>(Spname, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString())
                     )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ImportData;
        }


        /// <summary>
        /// To Delete Import Examination File In SP -> Update Result Table
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="XmlString"></param>
        /// <param name="UserId"></param>
        /// <param name="StoreLocationId"></param>
        /// <param name="SetupId"></param>
        /// <param name="locationId"></param>
        /// <returns></returns>
        public async Task<ImportFile> DeleteImportExamination(int orgId, string XmlString, long UserId, int StoreLocationId, int SetupId, int locationId)
        {
            ImportFile ImportData = new ImportFile();
            try
            {
                // Calls the same delete procedure as ImportTestUpdate, but reads its first row as
                // an ImportFile rather than reading a scalar.
                ImportData = (await clConnObj.ExecuteSQLAsync<ImportFile>("[sExamination].[pDeleteImportExamination]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString())
                     )).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // On failure the error is only logged, and the empty ImportFile from above goes
                // back to the caller as a non-null object.
                Log.Error(ex, ex.Message);
            }

            return ImportData;
        }

        /// <summary>
        /// To Import Examination
        /// </summary>
        /// <param name="examinationobj"></param>
        /// <param name="XmlString"></param>
        /// <returns></returns>
        public async Task<int> ImportExamination(Examination examinationobj, string XmlString, string Remark, string IsAreaExposureWise)
        {
            // Stays 0 unless the import call completes and reports a positive value.
            int Returncode = 0;
            try
            {
                // Everything except Remark and IsAreaExposureWise comes from the Examination
                // object. IsAreaExposureWise is sent as NVarChar text, not as a bit.
                long Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sHrm.pImportExamination", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationobj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, examinationobj.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationobj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationobj.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationobj.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rDocotrEmployeeId", SqlDbType.BigInt, examinationobj.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationobj.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Remark),
                    clConnObj.GetSqlParam("@rIsAreaExposureWise", SqlDbType.NVarChar, IsAreaExposureWise)
                    ));
                // Collapses the scalar to a flag: a positive value such as 57 gives 1, while zero
                // or a negative value leaves 0. A null scalar converts to 0 as well.
                if (Result > 0)
                {
                    Returncode = 1;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Also 0 when any call above threw, since the exception is logged and not rethrown.
            return Returncode;
        }

        /// <summary>
        /// Delete existing Test data and Update with new Test values 
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="XmlString"></param>
        /// <param name="UserId"></param>
        /// <param name="StoreLocationId"></param>
        /// <param name="SetupId"></param>
        /// <param name="locationId"></param>
        /// <returns></returns>
        public async Task<int> ImportTestUpdate(int orgId, string XmlString, long UserId, int StoreLocationId, int SetupId, int locationId)
        {
            int Result = 0;
            try
            {
                // Returns the procedure's scalar converted to int. The result is 0 if the call
                // threw or the conversion failed, since both are caught below.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDeleteImportExamination]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString())
                    ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

        /// <summary>
        /// To Import Audiometry Examination
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="XmlString"></param>
        /// <param name="StoreLocationId"></param>
        /// <param name="SetupId"></param>
        /// <param name="locationId"></param>
        /// <returns></returns>
        public async Task<int> ImportAudiometryExamination(int orgId, string XmlString, int StoreLocationId, int SetupId, int locationId)
        {
            int Result = 0;
            try
            {
                // No user id is sent here. The scalar is returned unchanged as an int, so a result
                // of 0 can mean either that value or a logged failure.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pImportAudiometryExamination]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString())
                    ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

        /// <summary>
        /// To get Age and Height of Employee1
        /// </summary>
        /// <param name="EmployeeCode"></param>
        /// <param name="OrgId"></param>
        /// <returns></returns>
        public async Task<ImportFile> GetHeightAgeForPulmonaryData(string EmployeeCode, int OrgId, int SetupId, int LocationId)
        {
            // Starts as null, so the caller receives null both when no row matches the employee
            // code and when the query fails.
            ImportFile ImportDataObj = null;
            try
            {
                ImportDataObj = (await clConnObj.ExecuteSQLAsync<ImportFile>("[sExamination].[pHeightAgeGetForPulmonaryImport]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, EmployeeCode),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ImportDataObj;
        }

        /// <summary>
        /// To Import Pulmonary Examination
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="XmlString"></param>
        /// <param name="StoreLocationId"></param>
        /// <param name="SetupId"></param>
        /// <param name="locationId"></param>
        /// <returns></returns>
        public async Task<int> ImportPulmonaryExamination(int orgId, string XmlString, int StoreLocationId, int SetupId, int locationId)
        {
            int Result = 0;
            try
            {
                // Sends the organisation, XML document, store location and setup id. The scalar
                // comes back as an int, or 0 after a logged failure.
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pImportPulmonaryExamination]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString())
                    ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }


        /// <summary>
        /// To get Import Data
        /// </summary>
        /// <returns></returns>
        public async Task<List<Import>> GetImportData()
        {
            var ImportDataList = new List<Import>();
            try
            {
                // Supplies a column mapping that pairs Remark with ImportRemark for the Import
                // type before the rows are read.
                clConnObj.customMapper<Import>(new Dictionary<string, string> { { "Remark", "ImportRemark" } });
                ImportDataList = (await clConnObj.ExecuteSQLAsync<Import>("[sConfig].[pimportGet]", CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // An empty list, whether from no rows or from a logged failure, is turned into null.
            // Callers must check for null rather than for a Count of 0.
            if (ImportDataList.Count > 0)
            {
                return ImportDataList;
            }
            return null;
        }

        public async Task<long> DeleteImportData(List<Import> ImportList)
        {
            long Result = 0;
            var spName = "[sConfig].[pDeleteImportData]";
            try
            {
                // Deletes one import per procedure call, in list order, using each item's ImportId
                // and ImportTypeId.
                foreach (var ImportDataObj in ImportList)
                {
                    var ImportResult = await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rImportId", SqlDbType.BigInt, ImportDataObj.ImportId.ToString()),
                   clConnObj.GetSqlParam("@rImportTypeId", SqlDbType.Int, ImportDataObj.ImportTypeId.ToString()));
                    // Result is overwritten on each pass, so the method returns the last item's
                    // scalar. An empty list gives 0, and an exception stops the loop, keeping the
                    // value from the last completed item.
                    Result = Convert.ToInt64(ImportResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }

    }
}
