/*
 * Reads and writes provider master rows through stored procedures and inline SQL, building a new
 * clConn from the injected connection strings on every call. Most methods take the organisation
 * from the session's user profile, while DeleteProviderMaster and GetValidProvider take it from
 * their arguments and IsReffered takes it from the passed object. Failures are logged and turned
 * into an empty list, empty DataSet, zero or message result, except in GetProviderMaster, which
 * rethrows. IsReffered hands a referential-integrity check for a provider row to CommonUtilityDB.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ProviderMasterDB
    {
        #region "Declaration"
        private static readonly string _GetProviderMasterData = "[sSupport].[pProviderMasterGet]";
        private static readonly string _PostProviderMasterData = "[sSupport].[pProviderMasterAddUpdate]";
        private static readonly string _GetProviderMaster = "[sSupport].[pProviderMasterGetList]";
        private static readonly string _DeleteProviderMasterData = "[sSupport].[pProviderMasterDelete]";
        /// <summary>
        /// Kept so that both clConnObj and IsReffered's CommonUtilityDB are built from the same
        /// connection settings.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion
        #region "Constructor"
        public ProviderMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a new clConn, so a single call such as
        /// BindProviderData creates one instance per GetSqlParam call plus one for the execute.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// Every filter value is turned into a string with ToString before it is sent. So a null
        /// Data, or a null property such as Code or City, throws NullReferenceException inside the
        /// try and the method returns an empty list.
        /// </summary>
        public async Task<List<ProviderMaster>> BindProviderData(ProviderMaster Data)
        {
            List<ProviderMaster> ProviderMasterList = new List<ProviderMaster>();
            try
            {
                ProviderMasterList = (await clConnObj.ExecuteSQLAsync<ProviderMaster>(_GetProviderMasterData,
                            CommandType.StoredProcedure,
                            new SqlParameter[]
                             {
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Data.Code.ToString()),
                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Data.Title.ToString()),
                                    clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, Data.CountryId.ToString()),
                                    clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, Data.StateId.ToString()),
                                    clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, Data.City.ToString()),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, Data.CreatedUserId.ToString()),
                                    clConnObj.GetSqlParam("@rProviderTypeId", SqlDbType.Int, Data.ProviderTypeId.ToString()),
                                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, Data.TypeId.ToString())
             })).ToList();
            }
            catch (Exception ex)
            {
                // After logging, execution falls through to return the empty list created above,
                // so callers cannot tell a failure apart from a search with no matches.
                Log.Error(ex, ex.Message);
            }
            return ProviderMasterList;
        }
        /// <summary>
        /// The batch holds two SELECTs, so the DataSet gets two tables in statement order. Table 0
        /// holds countries with IsShow = 1, ordered by Title. Table 1 holds provider types with no
        /// IsShow filter and no ordering. Both tables use the same IsObsolete flag and the session
        /// OrgId.
        /// </summary>
        public async Task<DataSet> GetProvidermasterDropDownList(bool IsObsolete)
        {
            DataSet _dataset = new DataSet();
            string SQLString = "select Id as Value,Title as Text from sCommon.tCountryMaster WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId AND IsShow = @rIsShow  order by Title";
            SQLString += " select Id as Value,Title as Text from [sSupport].[tProviderTypeMaster]  WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
            try
            {
                // On an exception the method returns the empty DataSet created above, which has no
                // tables, so callers indexing Tables[0] or Tables[1] must allow for that.
                _dataset = await clConnObj.getDataSetAsync(SQLString, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rIsShow", SqlDbType.Bit, 1)
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _dataset;
        }
        /// <summary>
        /// Table 0 lists every visible state of the organisation whatever the country. Table 1
        /// lists only the states whose CountryId matches the argument. Both are ordered by Title.
        /// </summary>
        public async Task<DataSet> getStateData(bool IsObsolete, int CountryId)
        {
            DataSet _dataset = new DataSet();
            string SQLString = "select Id as Value,Title as Text from sCommon.tStateMaster WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId AND IsShow = @rIsShow  order by Title";
            SQLString = SQLString + " select Id as Value,Title as Text from sCommon.tStateMaster  WITH (NOLOCK) where  IsObsolete = @rIsObsolete and OrgId = @rOrgId  AND IsShow = @rIsShow and CountryId=@rCountryId order by Title";
            try
            {
                _dataset = await clConnObj.getDataSetAsync(SQLString, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rIsShow", SqlDbType.Bit, 1),
                        clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, CountryId.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _dataset;
        }
        /// <summary>
        /// Sends the full provider record to the add/update procedure and returns the procedure's
        /// scalar result converted to a number. The creator is taken from the session user, not
        /// from the object. A null string property throws on ToString, and the method then returns
        /// 0.
        /// </summary>
        public async Task<long> InsertProviderMaster(ProviderMaster Providermaster)
        {
            int ReturnValue = 0;
            var remark = Providermaster.Remark.ToString();
            // Only an exactly empty Remark is sent as SQL NULL. Whitespace and the other string
            // fields are passed through unchanged, empty values included.
            if (remark == "")
            {
                remark = null;
            }
            try
            {
                var provider_id = await clConnObj.ExecuteSQLScalarAsync(_PostProviderMasterData,
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Providermaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Providermaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Providermaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, Providermaster.EmailId.ToString()),
                    clConnObj.GetSqlParam("@rAlternateEmailId", SqlDbType.NVarChar, Providermaster.AlternateEmailId.ToString()),
                    clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, Providermaster.StreetOne.ToString()),
                    clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, Providermaster.StreetTwo.ToString()),
                    clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, Providermaster.StreetThree.ToString()),
                    clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, Providermaster.City.ToString()),
                    clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, Providermaster.ZipCode.ToString()),
                    clConnObj.GetSqlParam("@rContactNo", SqlDbType.NVarChar, Providermaster.ContactNo.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, remark),
                    clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, Providermaster.CountryId.ToString()),
                    clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, Providermaster.StateId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Providermaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsSunday", SqlDbType.Bit, Providermaster.IsSunday.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rwebsite", SqlDbType.NVarChar, Providermaster.website.ToString()),
                    clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, Providermaster.Status.ToString()),
                    clConnObj.GetSqlParam("@rProviderTypeId", SqlDbType.Int, Providermaster.ProviderTypeId.ToString()),
                });
                // If the scalar cannot be converted to an int, Convert throws, the catch logs it,
                // and the method returns 0.
                ReturnValue = Convert.ToInt32(provider_id);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Unlike the other methods, this logs the exception and then rethrows it, so callers see
        /// the failure instead of an empty result. The Id is sent as BigInt here, while the delete
        /// procedure receives it as Int.
        /// </summary>
        public async Task<DataSet> GetProviderMaster(long Id)
        {
            try
            {
                return await clConnObj.getDataSetAsync(_GetProviderMaster,
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Uses the OrgId and Id carried on the passed object rather than the session. There is no
        /// try/catch, so a failure in Convert.ToInt32, for example an Id that does not fit in an
        /// int, or in the integrity check reaches the caller.
        /// </summary>
        public async Task<bool> IsReffered(ProviderMaster ProviderMaster)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = TableEnum.TProviderMaster;
            commonUtility.IsScreenNameReturn = true;
            commonUtility.OrgId = ProviderMaster.OrgId;
            commonUtility.TableRowId = Convert.ToInt32(ProviderMaster.Id);
            return await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
        }
        /// <summary>
        /// Maps the procedure's scalar to a message. A value above 0 gives "Success", -101 gives
        /// "No record found!!!", and anything else, zero included, gives "Error in Deleting". For
        /// example, a result of -101 returns (-101, "No record found!!!").
        /// </summary>
        public async Task<Tuple<long, string>> DeleteProviderMaster(long Id, int OrgId)
        {
            long StatusCode = 0;
            string Message = string.Empty;
            try
            {
                // The Id is a long, but it is sent as an Int parameter.
                StatusCode = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_DeleteProviderMasterData,
                 CommandType.StoredProcedure,
                 new SqlParameter[]
                 {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                 }));
                if (StatusCode > 0)
                {
                    Message = "Success";
                }
                else if (StatusCode == -101)
                {
                    Message = "No record found!!!";
                }
                else
                {
                    Message = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                // StatusCode is assigned only after the conversion succeeds, so on an exception
                // the tuple carries 0 together with this administrator message.
                Message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<long, string>(StatusCode, Message);
        }
        /// <summary>
        /// Looks up one provider by Id within the given organisation.
        /// </summary>
        public async Task<ProviderMaster> GetValidProvider(int providerId, int orgId)
        {
            ProviderMaster objProviderMaster = new ProviderMaster();
            // The query filters on Id and OrgId and selects only Id and Title. All other properties of
            // the result are left at their defaults.
            string strsql = "Select Id, Title from [sSupport].[tProviderMaster]  WITH (NOLOCK) where Id = @rProviderId and OrgId = @rOrgId";
            try
            {
                // If no row matches, FirstOrDefault yields the default value, which replaces the
                // object created above.
                objProviderMaster = (await clConnObj.ExecuteSQLAsync<ProviderMaster>(strsql, CommandType.Text, new SqlParameter[]
                      {
                        clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, providerId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())

                      })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // A lookup with no match returns that default value, while a failed query returns the
            // empty ProviderMaster created at the start, so a caller testing only for null treats
            // an exception as a found provider.
            return objProviderMaster;
        }
    }
}
