/*
 * Reads and maintains permit templates, their parameter masters and details, and template
 * assignments by calling stored procedures in the sPermit schema. Every call takes organisation
 * and store location from SecuritySession.UserProfile, and the writes also take the user id from
 * it, so the session profile must be populated before any method runs. Parameters are built
 * through a fresh clConn, with a local GetSqlParam used for the binary thumbnail. Exceptions are
 * logged and swallowed: integer writes return -101, list reads an empty list, string reads an
 * empty string, the copy an empty DataSet, and the detail read a default object with an empty
 * string.
 */
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.Safety.PermitDA
{
    public class PermitTemplateMasterDB
    {
        /// <summary>
        /// Options wrapper passed to each clConn that clConnObj constructs.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public PermitTemplateMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Public and rebuilt on every read, so each parameter built inside a call comes from a
        /// separate clConn instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Builds a parameter whose value is a byte array; SaveOrUpdatePermitTemplateMaster uses it
        /// for the VarBinary thumbnail, while every other parameter goes through clConn's own
        /// GetSqlParam.
        /// </summary>
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, byte[] Value)
        {
            return new SqlParameter(Name, Type) { Value = Value };
        }

        /// <summary>
        /// Lists templates for the session's organisation and store location, narrowed by the Id
        /// and Title on Obj. Starts from an empty list, so a failed query returns an empty list
        /// rather than null.
        /// </summary>
        public async Task<List<PermitTemplateMaster>> GetPermitTemplateMasterList(PermitTemplateMaster Obj)
        {
            List<PermitTemplateMaster> TemplateMasterList = new List<PermitTemplateMaster>();
            string strSPName = "[sPermit].[pPermitTemplateMasterGet]";
            try
            {
                TemplateMasterList = (
                    await clConnObj.ExecuteSQLAsync<PermitTemplateMaster>(strSPName,
                    CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Obj.Id),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,100, Obj.Title)
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return TemplateMasterList;
        }

        /// <summary>
        /// Returns the assignment details for one template as plain strings, one per row the
        /// procedure yields; empty when nothing matches or the query throws.
        /// </summary>
        public async Task<List<string>> GetAssignTemplateDetails(int PermitTemplateId)
        {
            List<string> Result = new List<string>();
            try
            {
                string strSPName = "[sPermit].[pAssignedTemplateDetailsGet]";
                Result = (
                    await clConnObj.ExecuteSQLAsync<string>(strSPName,
                    CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, PermitTemplateId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId)
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }

        public async Task<List<string>> GetPermitParameterMaster(int SurveyTemplateId)
        {
            List<string> Result = new List<string>();
            try
            {
                string strSPName = "[sPermit].[pPermitParameterMasterGet]";
                Result = (
                    await clConnObj.ExecuteSQLAsync<string>(strSPName,
                    CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, SurveyTemplateId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId)
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }

        /// <summary>
        /// Runs one procedure that returns two result tables: the first fills the parameter master
        /// fields, the second supplies a single Result string. Both parts come back together as a
        /// tuple.
        /// </summary>
        public async Task<Tuple<PermitParameterMaster, string>> GetPermitParameterDetails(PermitParameterMaster ParameterMaster)
        {
            DataSet ds = new DataSet();
            string tbodyhtml = "";
            // Created before the query so a failure or an empty first table still returns a
            // non-null object with default field values.
            PermitParameterMaster ParameterMasterObj = new PermitParameterMaster();
            try
            {
                string strSPName = "[sPermit].[pPermitParameterDetailsGet]";
                ds = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParameterMasterId", SqlDbType.Int, ParameterMaster.Id),
                    clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, ParameterMaster.PermitTemplateId),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId));
                // Guards only against a null DataSet or no tables at all; the block below still
                // expects a second table.
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Each row overwrites the same object, so only the last row survives: if table
                    // 0 holds rows with Id 5 then Id 7, the result carries Id 7 with that row's
                    // other fields.
                    for (int iRowNum = 0; iRowNum < ds.Tables[0].Rows.Count; iRowNum++)
                    {
                        ParameterMasterObj.Id = Convert.ToInt32(ds.Tables[0].Rows[iRowNum]["Id"]);
                        ParameterMasterObj.Code = Convert.ToString(ds.Tables[0].Rows[iRowNum]["Code"]);
                        ParameterMasterObj.Title = Convert.ToString(ds.Tables[0].Rows[iRowNum]["Title"]);
                        ParameterMasterObj.PermitTemplateId = Convert.ToInt32(ds.Tables[0].Rows[iRowNum]["PermitTemplateId"]);
                        ParameterMasterObj.AnswerTypeId = Convert.ToInt32(ds.Tables[0].Rows[iRowNum]["AnswerTypeId"]);
                        ParameterMasterObj.PermitSectionId = Convert.ToInt32(ds.Tables[0].Rows[iRowNum]["PermitSectionId"]);
                        // OrderIndex is converted to a 16-bit value; a DBNull in any of these
                        // columns makes the Convert calls throw, which the catch logs, and the
                        // fields already set are kept.
                        ParameterMasterObj.OrderIndex = Convert.ToInt16(ds.Tables[0].Rows[iRowNum]["OrderIndex"]);
                        ParameterMasterObj.IsMandatory = Convert.ToBoolean(ds.Tables[0].Rows[iRowNum]["IsMandatory"]);
                        ParameterMasterObj.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[iRowNum]["IsObsolete"]);
                    }
                    // Only the first row's Result column is read; with no rows the string stays
                    // empty.
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        tbodyhtml = Convert.ToString(ds.Tables[1].Rows[0]["Result"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return new Tuple<PermitParameterMaster, string>(ParameterMasterObj, tbodyhtml);
        }

        /// <summary>
        /// Inserts or updates one template and returns the procedure's scalar as an int, or -101
        /// when the call throws. Organisation, store location and the creating user all come from
        /// the session, and the thumbnail bytes go through the local binary overload.
        /// </summary>
        public async Task<int> SaveOrUpdatePermitTemplateMaster(PermitTemplateMaster Obj)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pPermitTemplateMasterSaveOrUpdate]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Obj.Id),
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, 20, Obj.Code),
                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, 100, Obj.Title),
                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Obj.Remark),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Obj.IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                    GetSqlParam("@rThumbnailPhoto", SqlDbType.VarBinary, Obj.ThumbnailPhoto)
                                   )
                             );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // -101 is the failure marker for every integer write here, so it must not clash
                // with a value the procedures return on success.
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Sends the parameter masters and their details as two XML strings in one call, with
        /// session scope and user; returns the converted scalar, or -101 on failure.
        /// </summary>
        public async Task<int> SaveOrUpdateSurveyParameters(PermitParameterDetailsXml ParameterDetailsXmlObj)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pPermitParameterDetailsSaveOrUpdate]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                   clConnObj.GetSqlParam("@rstrParameterMasterXML", SqlDbType.NVarChar, ParameterDetailsXmlObj.StrXmlParameterMaster),
                                   clConnObj.GetSqlParam("@rstrParameterDetailsXML", SqlDbType.NVarChar, ParameterDetailsXmlObj.StrXmlParameterDetail)
                                   )
                             );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Saves template assignments from one XML string with session scope and user, returning
        /// the converted scalar or -101 on failure.
        /// </summary>
        public async Task<int> SaveOrUpdateAssignedTemplateDetail(AssignedTemplateDetailsXml XmlObj)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pAssignedTemplateDetails]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rstrAssignedDetailXML", SqlDbType.NVarChar, XmlObj.strAssignedDetailXML)
                                   )
                             );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Deletes one parameter detail row by id within the session's organisation and store
        /// location; returns the converted scalar, or -101 if the call throws.
        /// </summary>
        public async Task<int> DeletePermitParameterDetails(int ParameterDetailsId)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pPermitParameterDetailsDelete]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ParameterDetailsId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                 ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Deletes one assigned template detail by id within the session scope, with the same
        /// return convention as the other deletes.
        /// </summary>
        public async Task<int> DeleteAssignedTempDetails(int AssignedDetailsId)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pAssignedTemplateDetailsDelete]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, AssignedDetailsId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                 ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Returns the procedure's scalar text for templates of the session scope with the obsolete
        /// flag sent as false; on failure the initial empty string is returned.
        /// </summary>
        public async Task<string> GetTemplateMasterDropdown()
        {
            string strOptionHtml = "";
            try
            {
                string sp = "[sPermit].[pPermitTemplateMasterDropdownGet]";
                strOptionHtml = await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                 );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return strOptionHtml;
        }

        /// <summary>
        /// Returns the scalar text for one template's parameter masters, again asking only for rows
        /// with the obsolete flag false.
        /// </summary>
        public async Task<string> GetPermitParameterMasterList(int PermitTemplateId)
        {
            string strOptionHtml = "";
            try
            {
                string sp = "[sPermit].[pPermitParameterMasterListGet]";
                strOptionHtml = await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                   clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, PermitTemplateId),
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Resets to empty so a failure always yields an empty string to the caller.
                strOptionHtml = "";

            }
            return strOptionHtml;
        }

        /// <summary>
        /// Copies parameter masters from one template to another, passing the chosen master ids as
        /// a single text list, and returns whatever tables the procedure yields. Returns the
        /// initial empty DataSet when the call throws.
        /// </summary>
        public async Task<DataSet> GetPermitTemplateMasterCopy(int FromPermitTemplateId, int ToPermitTemplateId, string strParameterMasterIdList)
        {
            DataSet ds = new DataSet();
            try
            {
                string strSPName = "[sPermit].[pPermitTemplateMasterCopy]";
                ds = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.UserId)),
                   clConnObj.GetSqlParam("@rFromPermitTemplateId", SqlDbType.Int, FromPermitTemplateId),
                   clConnObj.GetSqlParam("@rToPermitTemplateId", SqlDbType.Int, ToPermitTemplateId),
                   clConnObj.GetSqlParam("@rstrParameterMasterIdList", SqlDbType.NVarChar, strParameterMasterIdList)
                   );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds;
        }

        /// <summary>
        /// Deletes a whole template by id within the session scope, returning the converted scalar
        /// or -101 on failure.
        /// </summary>
        public async Task<int> DeletePermitTemplateMaster(int PermitTemplateId)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pPermitTemplateMasterDelete]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, PermitTemplateId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                 ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Deletes one parameter master, identified by both its own id and its template id, within
        /// the session scope; returns the converted scalar or -101.
        /// </summary>
        public async Task<int> DeletePermitParameterMaster(int PermitTemplateId, int ParameterMasterId)
        {
            int iResult = 0;
            try
            {
                string sp = "[sPermit].[pPermitParameterMasterDelete]";
                iResult = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ParameterMasterId),
                                    clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, PermitTemplateId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                 ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                iResult = -101;
            }
            return iResult;
        }

        /// <summary>
        /// Returns the procedure's scalar text for one template, passed straight through.
        /// </summary>
        public async Task<string> GetPermitPreview(int PermitTemplateId)
        {
            try
            {
                string sp = "[sPermit].[pPermitPreviewGet]";
                return await clConnObj.ExecuteSQLScalarAsync(sp,
                            CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                                     clConnObj.GetSqlParam("@rPermitTemplateId", SqlDbType.Int, PermitTemplateId)
                                 );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An empty string is the failure value here, matching the other string reads.
                return "";

            }
        }
    }
}
