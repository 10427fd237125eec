/*
 * Saves CSR beneficiary type rows through sHrm.pCsrBenifitTypeMasterAdd and reads them back
 * through [sHrm].[pCsrBenifitTypeGet]. The read registers a column-name mapping with clConn before
 * querying. It then copies each mapped row into a fresh object, converting fields through their
 * string forms. Both methods log and swallow exceptions. A failed save returns 0. A failed read
 * returns whatever rows were copied before the failure, possibly none.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class CsrBenefiterTypeMasterDB
    {
        #region "variable"
        /// <summary>
        /// Stored procedure that handles new, edit and obsolete saves for the type master.
        /// </summary>
        private const string _CsrBenefiterTypeMasterAdd = "sHrm.pCsrBenifitTypeMasterAdd";
        #endregion

       // Handle data base connection
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CsrBenefiterTypeMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every reference creates a new clConn from the stored connection settings.
        /// </summary>
        clConn clConnObj { get { return new clConn(this.strConnectionString); } }

        // New if Id == 0 and not IsObsolete.
        // Edit if Id >0 and not IsObsolete.
        // Delete if IsObsolete = True.
        public async Task<Int64> CreateCsrBenefiterTypeMaster(CsrBenefiterTypeMaster CsrBenefiterTypeMasterObject)
        {

            Int64 Result = 0;
            try
            {
                // Code, Title and OtherLabel get ToString called on them, so a null in any of them
                // throws NullReferenceException before the call. The catch then leaves Result at
                // 0. Subloacation goes to @rSubloacation and OtherTypeId goes to @rMainTypeId.
                var NCsrBenefiterMasterTitle = await clConnObj.ExecuteSQLScalarAsync(_CsrBenefiterTypeMasterAdd, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, CsrBenefiterTypeMasterObject.Id.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CsrBenefiterTypeMasterObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CsrBenefiterTypeMasterObject.Code.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CsrBenefiterTypeMasterObject.Title.ToString()),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CsrBenefiterTypeMasterObject.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rIndividualWithUID", SqlDbType.Bit, CsrBenefiterTypeMasterObject.IndividualWithUID.ToString()),
                   clConnObj.GetSqlParam("@rOtherLabel", SqlDbType.NVarChar, CsrBenefiterTypeMasterObject.OtherLabel.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CsrBenefiterTypeMasterObject.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rSubloacation", SqlDbType.BigInt, CsrBenefiterTypeMasterObject.Subloacation.ToString()),
                   clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, CsrBenefiterTypeMasterObject.OtherTypeId.ToString()));
                 // The procedure's scalar becomes the result; a null scalar converts to 0.
                 Result = Convert.ToInt64(NCsrBenefiterMasterTitle);

               
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            return Result;
        }


        /// <summary>
        /// Searches types by OrgId, Id, Title, Code, Subloacation and OtherTypeId, and returns them
        /// as new objects.
        /// </summary>
        public async Task<List<CsrBenefiterTypeMaster>> GetCsrBenefiterTypeMasterDetail(CsrBenefiterTypeMaster CsrBenefiterTypeMasterData)
        {
            
            var CsrBenefiterTypeMasterDataList = new List<CsrBenefiterTypeMaster>();
            CsrBenefiterTypeMaster CsrBenefiterTypeMasterDataObject = null;
            string query = "[sHrm].[pCsrBenifitTypeGet]";
            try
            {
                // Maps the result column StoreLocationId to Subloacation and
                // CsrBenefiterMainTypeId to OtherTypeId, as the next comment describes.
                var mappings = new Dictionary<string, string>()
                {
                    { "StoreLocationId", "Subloacation" },
                    { "CsrBenefiterMainTypeId", "OtherTypeId" }
                };

                // perform the ORM data mapping. Right side is View Model naming and left is DB Model naming
                clConnObj.customMapper<CsrBenefiterTypeMaster>(mappings);

                // Title and Code have ToString called on them, so a null filter throws before the
                // query and the method returns an empty list.
                var CsrBenefiterTypeMasterRows = await clConnObj.ExecuteSQLAsync<CsrBenefiterTypeMaster>(query,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CsrBenefiterTypeMasterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, CsrBenefiterTypeMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CsrBenefiterTypeMasterData.Title.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CsrBenefiterTypeMasterData.Code.ToString()),
                    clConnObj.GetSqlParam("@rSubloacation", SqlDbType.BigInt, CsrBenefiterTypeMasterData.Subloacation.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.BigInt, CsrBenefiterTypeMasterData.OtherTypeId.ToString()));
               
                foreach (var rows in CsrBenefiterTypeMasterRows)
                {
                    CsrBenefiterTypeMasterDataObject = new CsrBenefiterTypeMaster();
                    // Each row is re-parsed through strings. A row whose Code or Title
                    // is null throws, and the whole result is lost to the catch.
                    CsrBenefiterTypeMasterDataObject.Id = int.Parse(rows.Id.ToString());                    
                    CsrBenefiterTypeMasterDataObject.Code = rows.Code.ToString();
                    CsrBenefiterTypeMasterDataObject.Title = rows.Title.ToString();
                    // bool.ToString gives "True" or "False", which bool.Parse accepts, so the
                    // value round-trips unchanged.
                    CsrBenefiterTypeMasterDataObject.IsObsolete = bool.Parse(rows.IsObsolete.ToString());
                    CsrBenefiterTypeMasterDataObject.IndividualWithUID = bool.Parse(rows.IndividualWithUID.ToString());
                    // OtherLabel is the only string copied with ?., so a null label stays null
                    // instead of throwing.
                    CsrBenefiterTypeMasterDataObject.OtherLabel = rows.OtherLabel?.ToString();
                    // An empty ToString result, which a nullable without a value produces, leaves
                    // Subloacation at its default. A value such as 12 is parsed back to 12 by
                    // Convert.ToInt32.
                    if( rows.Subloacation.ToString() != "")
                    {
                        if(rows.Subloacation.ToString() != null)
                        {
                            CsrBenefiterTypeMasterDataObject.Subloacation = Convert.ToInt32(rows.Subloacation.ToString());
                        }             
                    }

                    // OtherTypeId follows the same rule: an empty string skips it, and a value
                    // like 3 converts to 3.
                    if (rows.OtherTypeId.ToString() != "")
                    {
                        if (rows.OtherTypeId.ToString() != null)
                        {
                            CsrBenefiterTypeMasterDataObject.OtherTypeId = Convert.ToInt32(rows.OtherTypeId.ToString());
                        }
                    }

            

                    // Rows are added one at a time, so an exception part-way leaves the earlier
                    // rows in the returned list.
                    CsrBenefiterTypeMasterDataList.Add(CsrBenefiterTypeMasterDataObject);
                }
            }
            catch (Exception ex)
            {
                // Log Error
                Log.Error(ex, ex.Message);
            }
            // Returns the collected list even after a logged failure.
            return CsrBenefiterTypeMasterDataList;

        }
    }
}
