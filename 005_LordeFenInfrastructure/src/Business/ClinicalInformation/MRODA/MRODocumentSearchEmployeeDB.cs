/*
 * Searches stored documents for an employee by first looking up the employee's code, then running
 * one of three document-search procedures chosen by the upload configuration setting. The
 * constructor reads that setting through ConfigurationHelper and reads the storage connection
 * string from IConfiguration. GetDocuments later reads UploadConfiguration to pick the procedure,
 * and GetEmployeeCode supplies the code it sends. Read and delete permissions for the employee
 * document search task are checked on each call and forwarded to the procedure. GetDocuments logs
 * any failure and then returns an empty list.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Data; using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.MRODA
{
    public class MRODocumentSearchEmployeeDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Public and settable, so a caller can change which procedure GetDocuments picks after
        /// construction.
        /// </summary>
        public string UploadConfiguration { get; set; }
        /// <summary>
        /// Static, so all instances share one value and each construction overwrites the value set
        /// by the one before.
        /// </summary>
        public static string StorageConnection { get; private set; }

        public MRODocumentSearchEmployeeDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            StorageConnection = configuration["appSettings:StorageConnection"];
        }

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<MRODocumentSearchEmployee>> GetDocuments(MRODocumentSearchEmployee mRODocumentSearchEmployee)
        {
            List<MRODocumentSearchEmployee> mRODocumentSearchEmployeeList = new List<MRODocumentSearchEmployee>();
            try
            {

                // Runs before the search itself; if this lookup throws, no procedure is executed
                // and the catch returns the empty list.
                string Code = await GetEmployeeCode(mRODocumentSearchEmployee);
                // Always sent as an empty string.
                string Name = string.Empty;
                // A null or empty FileName is sent as an empty string rather than null.
                string DocName = !String.IsNullOrEmpty(mRODocumentSearchEmployee.FileName) ? mRODocumentSearchEmployee.FileName.ToString() : "";

                int MainTypeId = 0; //** must be 0 for MRODocument search
                int SetupId = 0;  // ** Employee Id. must be 0 for MRODocument search       
                long StoreLocationId = mRODocumentSearchEmployee.StoreLocationId;

                // Both flags are evaluated fresh on each call for the DocumentSearchEmployee task
                // and are passed as their "True"/"False" text to the bit parameters.
                bool readpermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearchEmployee, PermissionType.READ);
                bool deletepermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearchEmployee, PermissionType.DELETE);
                string sprName = "";
                // A null setting or "Local Drive" selects the local procedure and "Different
                // Drive" the outside-drive one; any other value, including a differently spelled
                // one, falls through to the Azure procedure.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    sprName = "prc_getDocuments_newsearch_Ng";
                }
                else if(UploadConfiguration == "Different Drive")
                {
                    sprName = "prc_getOutSideDocuments_newsearch_Ng";                   
                }
               else
                {
                    sprName = "prc_getAzureDocuments_newsearch_Ng";
                }
                  var result = await clConnObj.ExecuteSQLAsync<MRODocumentSearchEmployee>(sprName, CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                            clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, MainTypeId.ToString()),
                                            clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, SetupId.ToString()),
                                            clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, Code),
                                            clConnObj.GetSqlParam("@Name", SqlDbType.VarChar, 300, Name),
                                            clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, mRODocumentSearchEmployee.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                                            clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1,deletepermission.ToString()),
                                            clConnObj.GetSqlParam("@DocName", SqlDbType.VarChar, 300, DocName),
                                            clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, 300, StoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@ruserid", SqlDbType.BigInt, mRODocumentSearchEmployee.UserId.ToString())
                                });
                // The cast needs the returned collection to be a List; otherwise the exception is
                // logged and the list from above stays empty.
                mRODocumentSearchEmployeeList = (List<MRODocumentSearchEmployee>)result;

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return mRODocumentSearchEmployeeList;
        }

        /// <summary>
        /// Fetches the employee's Code from sHrm.tEmployeeMaster, using OrgId and UserSourceId as
        /// the employee Id. It has no catch of its own, so its errors surface in GetDocuments.
        /// </summary>
        private async Task<string> GetEmployeeCode(MRODocumentSearchEmployee mRODocumentSearchEmployee)
        {
            string sql = "select Code from sHrm.tEmployeeMaster where OrgId = @rOrgId and Id=@empId";
            string Code = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.Text,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, mRODocumentSearchEmployee.OrgId.ToString()),
                    clConnObj.GetSqlParam("@empId", System.Data.SqlDbType.Int, mRODocumentSearchEmployee.UserSourceId.ToString())});
            return Code ;
        }

    }
}
