/*
 * Reads and maintains generic master tables whose table and column names arrive as data, through
 * stored procedures in the sCommon schema. The caller fills a GeneralMaster with the table title,
 * field names, code, remark, visibility and id. Each method turns these into string-valued
 * parameters through GetSqlParam on a clConn built from the injected connection options. Lookups
 * map result rows back onto GeneralMaster, while add, update and the two check methods read a
 * single scalar as an int. Every method logs and swallows its errors, returning a default value in
 * place of the result.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.UtilityDA
{
    public class GeneralMasterDB
    {
        /// <summary>
        /// Connection options, the only instance state; every access to clConnObj reads them.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        #region Stored Procedures
        const string _CommonMasterDetailsGet = "[sCommon].[pCommonMasterDetailsGet]";
        const string _GeneralmasterGetCodeAndDescription = "sCommon.pGeneralmasterGetCodeAndDescription";
        const string _GeneralMasterWithValueAdd = "sCommon.pGeneralMasterWithValueAdd";
        const string _GeneralMasterListGet = "[sCommon].[pGeneralMasterListGet]";
        const string _GeneralMasterCheckCode = "[sCommon].[pGeneralMasterCheckCode]";
        /// <summary>
        /// Used by CheckMasterDescription when IsRemarkNumeric is set; the next constant is used
        /// otherwise.
        /// </summary>
        const string _GeneralMasterNumaricCheckDescription = "[sCommon].[pGeneralMasterNumaricCheckDescription]";
        const string _GeneralMasterCheckDescription = "[sCommon].[pGeneralMasterCheckDescription]";
        const string _GeneralMasterDataWithValueModify = "[sCommon].[pGeneralMasterDataWithValueModify]";
        #endregion
        /// <summary>
        /// Constructor for accessing connection details from connection well (configuration).
        /// </summary>
        public GeneralMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each access creates a new clConn, so one method call builds one instance per GetSqlParam
        /// call and one for the execute call.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        /// <summary>
        /// Get master table details
        /// </summary>
        public async Task<GeneralMaster> GetMasterDetails(GeneralMaster GeneralMasterObject) 
        {
            // A failed call returns this new, empty GeneralMaster. A successful call with no rows
            // returns null from FirstOrDefault, so callers may receive either.
            GeneralMaster ReturnObject = new GeneralMaster();
            try
            {
                var data = await clConnObj.ExecuteSQLAsync<GeneralMaster>(_CommonMasterDetailsGet, CommandType.StoredProcedure,
                      new SqlParameter[] { 
                    clConnObj.GetSqlParam("@rMenuID",SqlDbType.Int,GeneralMasterObject.MenuID.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,GeneralMasterObject.UserId.ToString())
                });
                // Only the first row is kept; any further rows are dropped.
                ReturnObject = data.FirstOrDefault();
            }
            catch(Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnObject;
        }

        /// <summary>
        /// Get Code or Description
        /// </summary>
        public async Task<GeneralMaster> GetCodeOrDescription(GeneralMaster GeneralMasterObject) 
        {
            // Stays null both on failure and when the procedure returns no rows.
            GeneralMaster GeneralMasterData = null;
            try
            {

                // Pairs the result names ResultCode, Result and Id with the GeneralMaster members
                // Code, Remark and MasterID, and hands the pairs to customMapper before the query.
                var mapper = new Dictionary<string, string>()
                {
                    { "ResultCode", "Code" },
                    { "Result", "Remark" },
                    { "Id", "MasterID" }
                };
                clConnObj.customMapper<GeneralMaster>(mapper);
                // IsStatic1to100 is sent through bool.ToString, as "True" or "False", in a Bit
                // parameter; VisibilityId goes as an Int.
                var data = await clConnObj.ExecuteSQLAsync<GeneralMaster>(_GeneralmasterGetCodeAndDescription, CommandType.StoredProcedure,
                      new SqlParameter[] { 
                         clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,GeneralMasterObject.TableTitle),
                    clConnObj.GetSqlParam("@rIsStatic1To100",SqlDbType.Bit,GeneralMasterObject.IsStatic1to100.ToString()),
                    clConnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar,GeneralMasterObject.CodeField),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,GeneralMasterObject.Code),
                    clConnObj.GetSqlParam("@rRemarkField", SqlDbType.NVarChar,GeneralMasterObject.RemarkField),
                    clConnObj.GetSqlParam("@rVisibilityField", SqlDbType.NVarChar,GeneralMasterObject.VisibilityField),
                    clConnObj.GetSqlParam("@rVisibilityId", SqlDbType.Int,GeneralMasterObject.VisibilityId.ToString())
                });
                // Only the first returned row is used.
                GeneralMasterData= data.FirstOrDefault();
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return GeneralMasterData;
        }

        /// <summary>
        /// used for adding master data
        /// </summary>
        public async Task<int> AddMasterDataWithValue(GeneralMaster GeneralMasterObject) 
        {
            Int32 ReturnCode = 0;
            try
            {
                // IsObsolete goes as the text "true" or "false" in an NVarChar parameter, while
                // UpdateMasterDataWithValue sends 1 or 0 as an Int.
                string IsObsolete = "";
                if(GeneralMasterObject.IsObsolete)
                {
                    IsObsolete = "true";
                }
                else
                {
                    IsObsolete = "false";
                }
                // The add passes OrgId, the visibility pair and IsStatic1to100 but no id, and the
                // created-by user comes from UserId.
                var Result = await clConnObj.ExecuteSQLScalarAsync(_GeneralMasterWithValueAdd, CommandType.StoredProcedure,
                   new SqlParameter[] {
                    clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,GeneralMasterObject.TableTitle),
                    clConnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar,GeneralMasterObject.CodeField),
                    clConnObj.GetSqlParam("@rRemarkField", SqlDbType.NVarChar,GeneralMasterObject.RemarkField),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,GeneralMasterObject.Code),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,GeneralMasterObject.Remark),
                    clConnObj.GetSqlParam("@rVisibilityField", SqlDbType.NVarChar,GeneralMasterObject.VisibilityField),
                    clConnObj.GetSqlParam("@rVisibilityId", SqlDbType.Int,GeneralMasterObject.VisibilityId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar,IsObsolete),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,GeneralMasterObject.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsStatic1to100", SqlDbType.Bit,GeneralMasterObject.IsStatic1to100.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,GeneralMasterObject.OrgId.ToString())
                   });

                // A null scalar converts to 0, and a logged failure also leaves 0, so callers see
                // the same value for both.
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// used for updating master data
        /// </summary>
        public async Task<int> UpdateMasterDataWithValue(GeneralMaster GeneralMasterObject) 
        {
            Int32 ReturnCode = 0;
            try
            {
                // For the update, IsObsolete travels as 1 or 0 in an Int parameter.
                int IsObsolete = 0;
                if (GeneralMasterObject.IsObsolete)
                {
                    IsObsolete = 1;
                }
                else
                {
                    IsObsolete = 0;
                }
                // The update names the id column through IdField and picks the row by MasterID,
                // sent as BigInt. It passes no OrgId, visibility or IsStatic1to100, and UserId
                // fills the updated-by parameter.
                var Result = await clConnObj.ExecuteSQLScalarAsync(_GeneralMasterDataWithValueModify, CommandType.StoredProcedure,
                   new SqlParameter[] {
                    clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,GeneralMasterObject.TableTitle),
                    clConnObj.GetSqlParam("@rIDField", SqlDbType.NVarChar,GeneralMasterObject.IdField),
                    clConnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar,GeneralMasterObject.CodeField),
                    clConnObj.GetSqlParam("@rRemarkField", SqlDbType.NVarChar,GeneralMasterObject.RemarkField),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,GeneralMasterObject.MasterID.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,GeneralMasterObject.Code),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,GeneralMasterObject.Remark),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt,GeneralMasterObject.UserId.ToString()),
                    });

                // As in the add, 0 stands for a zero scalar, a null scalar or a logged failure.
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// used for list of master data
        /// </summary>
        public async Task<List<GeneralMaster>> GetGeneralMasterList(GeneralMaster GeneralMasterObject) 
        {
            // This empty list is what callers receive if the call fails.
            List<GeneralMaster> GeneralMasterList = new List<GeneralMaster>();
            try
            {
                // Maps the result column Id onto MasterID.
                var mapper = new Dictionary<string, string>()
                {
                    { "Id", "MasterID" }
                };
                clConnObj.customMapper<GeneralMaster>(mapper);
                // Here @rId goes as an Int and @rVisibilityId as NVarChar text. A null Code or
                // Remark is replaced by an empty string, so both parameters always carry a value.
                var data = await clConnObj.ExecuteSQLAsync<GeneralMaster>(_GeneralMasterListGet, CommandType.StoredProcedure,
                      new SqlParameter[] { 
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,GeneralMasterObject.MasterID.ToString()),
                    clConnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar,GeneralMasterObject.IdField),
                    clConnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar,GeneralMasterObject.CodeField),
                    clConnObj.GetSqlParam("@rRemarkField", SqlDbType.NVarChar,GeneralMasterObject.RemarkField),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar,GeneralMasterObject.TableTitle),
                    clConnObj.GetSqlParam("@rVisibilityField", SqlDbType.NVarChar,GeneralMasterObject.VisibilityField),
                    clConnObj.GetSqlParam("@rVisibilityId", SqlDbType.NVarChar,GeneralMasterObject.VisibilityId.ToString()),
                    
                    (GeneralMasterObject.Code!=null ? clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,GeneralMasterObject.Code) : clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,string.Empty)),
                    
                    (GeneralMasterObject.Remark != null ? clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,GeneralMasterObject.Remark) : clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,string.Empty))
                });
                // All returned rows are kept, in the order the procedure gives them.
                GeneralMasterList = data.ToList();
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return GeneralMasterList;
        }


        /// <summary>
        /// used for adding and updating master check code 
        /// </summary>
        public async Task<int> CheckMasterCode(GeneralMaster GeneralMasterObject) 
        {
            Int32 ReturnCode = 0;
            try
            {
                // The id and VisibilityId are both sent as NVarChar text here, though other
                // methods send them as numeric types.
                var Result = await clConnObj.ExecuteSQLScalarAsync(_GeneralMasterCheckCode, CommandType.StoredProcedure,
                      new SqlParameter[] { 
                    clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,GeneralMasterObject.TableTitle),
                    clConnObj.GetSqlParam("@rCodeField", SqlDbType.NVarChar,GeneralMasterObject.CodeField),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,GeneralMasterObject.Code),
                    clConnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar,GeneralMasterObject.IdField),
                    clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar,GeneralMasterObject.MasterID.ToString()),
                    clConnObj.GetSqlParam("@rVisibilityField", SqlDbType.NVarChar,GeneralMasterObject.VisibilityField),
                    clConnObj.GetSqlParam("@rVisibilityId", SqlDbType.NVarChar,GeneralMasterObject.VisibilityId.ToString())
                });

                // A null scalar or a logged failure leaves 0.
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// used for adding and updating master check description
        /// </summary>
        public async Task<int> CheckMasterDescription(GeneralMaster GeneralMasterObject) 
        {
            Int32 ReturnCode = 0;
            try
            {
                string StoredProcedure = "";
                // Both variants receive the same parameters; only the procedure name changes.
                // RemarkField and Remark are sent as @rDescriptionField and @rDescription.
                if (GeneralMasterObject.IsRemarkNumeric)
                {
                    StoredProcedure = _GeneralMasterNumaricCheckDescription;
                }
                else
                {
                    StoredProcedure = _GeneralMasterCheckDescription;
                }
                var Result = await clConnObj.ExecuteSQLScalarAsync(StoredProcedure, CommandType.StoredProcedure,
                      new SqlParameter[] { 
                    clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,GeneralMasterObject.TableTitle),
                    clConnObj.GetSqlParam("@rDescriptionField", SqlDbType.NVarChar,GeneralMasterObject.RemarkField),
                    clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar,GeneralMasterObject.Remark),
                    clConnObj.GetSqlParam("@rIdField", SqlDbType.NVarChar,GeneralMasterObject.IdField),
                    clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar,GeneralMasterObject.MasterID.ToString()),
                    clConnObj.GetSqlParam("@rVisibilityField", SqlDbType.NVarChar,GeneralMasterObject.VisibilityField),
                    clConnObj.GetSqlParam("@rVisibilityId", SqlDbType.NVarChar,GeneralMasterObject.VisibilityId.ToString())
                });

                // As in CheckMasterCode, 0 also covers a null scalar and a logged failure.
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnCode;
        }
    }
}
