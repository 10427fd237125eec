/*
 * Reads and writes area records for an organisation through three stored procedures, running them
 * on a clConn built from the injected connection-string options. CreateArea and ModifyArea return
 * the procedure's scalar as a number and turn any exception into a logged -1. The read methods log
 * the exception and return null instead. Before ModifyArea retires a row, Common.CanObsolete must
 * approve it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.UtilityBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class AreaMasterDB
    {
        /// <summary>
        /// This options object is the only state the class keeps. It is handed unchanged to every
        /// clConn and Common that the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read of this property constructs a new clConn. In one method call, the execute call
        /// and each GetSqlParam argument therefore each get their own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// A new instance is built on each read, with null as its second argument. Only ModifyArea
        /// uses it, for the obsolete check.
        /// </summary>
        private Common commonObj
        {
            get
            {
                return new Common(strConnectionString, null);
            }
        }

        public AreaMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// GetAreas and AreaExists both call _AreaMasterGet and differ only in the parameters they
        /// pass.
        /// </summary>
        const string _AreaMasterAdd = "sCommon.pAreaMasterAdd";
        const string _AreaMasterGet = "sCommon.pAreaMasterGet";
        const string _AreaMasterModify = "sCommon.pAreaMasterModify";
        #endregion

        public async Task<long> CreateArea(int orgId, AreaMaster areaMaster, long logedInUser)
        {
            long Result = 0;
            try
            {
                var areaId = await clConnObj.ExecuteSQLScalarAsync(
                            _AreaMasterAdd,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rCityId", SqlDbType.Int, areaMaster.CityId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, areaMaster.Title),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, logedInUser.ToString()),
                            clConnObj.GetSqlParam("@rIsShow", SqlDbType.Bit, "true"));
                // Convert.ToInt64 maps a null scalar to 0. A procedure that returns nothing
                // therefore yields 0, not -1.
                Result = Convert.ToInt64(areaId);
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                return -1;
            }
            return Result;
        }

        /// <summary>
        /// Filters by organisation, title and city. The IsWildCardSearch integer is sent as given.
        /// If the query throws, the result is null rather than an empty list.
        /// </summary>
        public async Task<List<AreaMaster>> GetAreas(int orgId, string areaName, int cityId, int IsWildCardSearch)
        {
            List<AreaMaster> AreaList = null;
            try
            {
                AreaList = (await clConnObj.ExecuteSQLAsync<AreaMaster>
                            (_AreaMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, areaName),
                            clConnObj.GetSqlParam("@rCityId", SqlDbType.Int, cityId.ToString()),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Int, IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return AreaList;
        }

        /// <summary>
        /// Returns the scalar from the modify procedure, -401 when retirement is refused, or -1 on
        /// an exception.
        /// </summary>
        public async Task<long> ModifyArea(AreaMaster areaMaster, long logedInUser)
        {
            long Result = 0;
            try
            {
                // When IsObsolete is false, this item keeps its defaults. The && below then stops
                // its Status from deciding anything.
                ObsoleteItem obsoleteItem = new ObsoleteItem();
                if (areaMaster.IsObsolete)
                {
                    obsoleteItem.OrgId = areaMaster.OrgId;
                    obsoleteItem.Id = areaMaster.Id;
                    obsoleteItem.TableName = "sCommon.tAreaMaster";
                    // The area's org, id and table name are sent, and the Status on the returned
                    // item decides whether the row may become obsolete.
                    obsoleteItem = await commonObj.CanObsolete(obsoleteItem);
                }
                if (areaMaster.IsObsolete && !obsoleteItem.Status)
                {
                    // The modify procedure is skipped, so the row stays unchanged.
                    Result = -401;
                }
                else
                {
                    var areaId = await clConnObj.ExecuteSQLScalarAsync(
                                _AreaMasterModify,
                                CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, areaMaster.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, areaMaster.Id.ToString()),
                                clConnObj.GetSqlParam("@rCityId", SqlDbType.Int, areaMaster.CityId.ToString()),
                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, areaMaster.Title),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, areaMaster.IsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, logedInUser.ToString()));
                    Result = Convert.ToInt64(areaId);
                }
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
                return -1;
            }
            return Result;
        }

        /// <summary>
        /// Looks up one area by id within the organisation. Returns the first row, or null when
        /// nothing matches or the call throws.
        /// </summary>
        public async Task<AreaMaster> AreaExists(int OrgId, int areaId)
        {
            AreaMaster AreaMasterObject = null;
            try
            {
                AreaMasterObject = (await clConnObj.ExecuteSQLAsync<AreaMaster>
                    (_AreaMasterGet,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, areaId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return AreaMasterObject;
        }
    }
}
