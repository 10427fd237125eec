/*
 * Runs two stored procedures in the sExamination schema for newly diagnosed records: one updates
 * records and one fetches export data. Each returns the procedure's result sets as a DataSet. Both
 * methods read fields from the same entity type and turn them into SQL parameters through a clConn
 * built from the injected connection strings. Failures are logged with Serilog rather than thrown,
 * so callers receive an empty DataSet instead of an exception.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.Extensions.Configuration;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class NewlyDiagnosedDB
    {
        /// <summary>
        /// This is the only state the class keeps, and every clConn is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public NewlyDiagnosedDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read returns a new clConn. One DiagnosisUpdateALL call therefore creates eight
        /// instances (one for the query, seven for parameters), and ExportData creates seventeen
        /// (one plus sixteen).
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public async Task<DataSet> DiagnosisUpdateALL(newlyDiagnosisEntity newlyDiagnosisEntity)
        {
            DataSet ds = new DataSet();
            // Any exception is caught below and leaves ds as the empty DataSet created above. This
            // includes one thrown while the parameters are built.
            try
            {
                // Every value is handed to GetSqlParam as a string from ToString, including the
                // Int and Bit ones.
                ds = await clOnnObj.getDataSetAsync("sExamination.pNewlyDiagnosedUpdateAll", CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, newlyDiagnosisEntity.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, newlyDiagnosisEntity.setup.ToString()),
                    clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, newlyDiagnosisEntity.LocationId.ToString()),
                    clOnnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, newlyDiagnosisEntity.EmployeeStoreLocationId.ToString()),
                    clOnnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, newlyDiagnosisEntity.TargetGroupId.ToString()),
                    clOnnObj.GetSqlParam("@rNewDiabatic", SqlDbType.Bit, newlyDiagnosisEntity.NewDiabatic.ToString()),
                    clOnnObj.GetSqlParam("@rNewHyperTension", SqlDbType.Bit, newlyDiagnosisEntity.NewHyperTension.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Returns the procedure's result, or, after a logged failure, an empty DataSet with no
            // tables.
            return ds;
        }
        public async Task<DataSet> ExportData(newlyDiagnosisEntity newlyDiagnosisEntity)
        {
            DataSet ds = new DataSet();
            try
            {
                // Sixteen filters go to the export procedure. Code and Name are read with
                // ToString, so a null in either throws before the query runs and ends in the
                // catch. The two dates go through Common.ConvertDateToNullString and are sent as
                // NVarChar rather than a date type.
                ds = await clOnnObj.getDataSetAsync("[sExamination].[pNewlyDiagnosedforExport]", CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, newlyDiagnosisEntity.OrgId.ToString()),
                 clOnnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, newlyDiagnosisEntity.DepartmentId.ToString()),
                   clOnnObj.GetSqlParam("@rSetupId", SqlDbType.Int, newlyDiagnosisEntity.SetupId.ToString()),
                   clOnnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, newlyDiagnosisEntity.Code.ToString()),
                   clOnnObj.GetSqlParam("@rName", SqlDbType.NVarChar, newlyDiagnosisEntity.Name.ToString()),
                   clOnnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, newlyDiagnosisEntity.DesignationId.ToString()),
                   clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, newlyDiagnosisEntity.StatusId.ToString()),
                   clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, newlyDiagnosisEntity.LocationId.ToString()),
                   clOnnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Common.ConvertDateToNullString(newlyDiagnosisEntity.FromDate)),
                   clOnnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, Common.ConvertDateToNullString(newlyDiagnosisEntity.ToDate)),
                   clOnnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, newlyDiagnosisEntity.EmployeeStoreLocationId.ToString()),
                   clOnnObj.GetSqlParam("@rIsExport", SqlDbType.Bit, newlyDiagnosisEntity.IsExport.ToString()),
                   clOnnObj.GetSqlParam("@rFromValue ", SqlDbType.Int, newlyDiagnosisEntity.FromValue.ToString()),
                    clOnnObj.GetSqlParam("@rToValue ", SqlDbType.Int, newlyDiagnosisEntity.ToValue.ToString()),
                     clOnnObj.GetSqlParam("@rNewDiabatic", SqlDbType.Bit, newlyDiagnosisEntity.NewDiabatic.ToString()),
                      clOnnObj.GetSqlParam("@rNewHyperTension", SqlDbType.Bit, newlyDiagnosisEntity.NewHyperTension.ToString()));
            }
            catch (Exception ex)
            {
                // The exception's message serves as the log template, and the exception is not
                // rethrown.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
