/*
 * Reads and writes examination criteria groups, their areas, sub-areas and detail rows, and the
 * lookup lists and employee searches built on them. Each public method turns its arguments (a
 * CriteriaGroup or plain ids) into a SqlParameter array and runs a stored procedure or inline SQL
 * through a clConn built from the injected connection strings. Results come back as typed lists,
 * DataSets, DataTables or integer codes. CreateCriteriaGroup writes the group's header first and,
 * when that returns a positive code, passes the new id to CreateCriteriaGroupArea for the area
 * rows. Several methods take organisation, user or location from SecuritySession.UserProfile
 * rather than from their arguments, so they need a signed-in session. Every method wraps its
 * database work in a try block that logs any exception through Serilog; most then return the value
 * they started with, so callers cannot tell a failure from an empty result.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Holds no state apart from the connection-string options, so every call builds its own clConn
    /// through clConnObj.
    /// </summary>
    public class CriteriaGroupDB
    {

        #region Connection

        /// <summary>
        /// Options wrapper for the connection strings; it is the only value the class keeps between
        /// calls.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CriteriaGroupDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            // Keeps the options wrapper as given, and clConnObj hands it to each clConn it builds.
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied property: every reference constructs a new clConn from
        /// strConnectionString, so no connection object is cached between calls or between the
        /// statements of one method.
        /// </summary>
        clConn clConnObj => new(strConnectionString);

        #endregion Connection


        public async Task<Result> CreateCriteriaGroup(CriteriaGroup CriteriaGroupData)
        {
            // A fresh Result is what the caller receives if the procedure call throws before
            // ResultData is reassigned.
            Result ResultData = new Result();
            string sQry = "sExamination.pCriteriaGroupAdd";
            try
            {
                // Pairs the procedure's Result column with the Code property of Result and passes
                // that pair to customMapper for the Result type.
                Dictionary<string, string> maps = new Dictionary<string, string>(){
                                                                                {"Result", "Code"}
                                                                            };
                clConnObj.customMapper<Result>(maps);
                // Sends every header field of the group in one call. Numeric values are passed as
                // their ToString text, with the SQL type named in each GetSqlParam call. The *Ids
                // fields go as NVarChar text, and both the created and the updated user id are
                // sent on every call.
                var ResultList = await clConnObj.ExecuteSQLAsync<Result>(sQry, CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, CriteriaGroupData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CriteriaGroupData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,CriteriaGroupData.Title),
                    clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int, CriteriaGroupData.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar,CriteriaGroupData.Remark),
                    clConnObj.GetSqlParam("@rDepartmentIds",SqlDbType.NVarChar,CriteriaGroupData.DepartmentIds),
                    clConnObj.GetSqlParam("@rTargetGroupIds",SqlDbType.NVarChar,CriteriaGroupData.TargetGroupIds),
                    clConnObj.GetSqlParam("@rProcessTypeIds",SqlDbType.NVarChar,CriteriaGroupData.ProcessTypeIds),
                    clConnObj.GetSqlParam("@rGenderIds",SqlDbType.NVarChar,CriteriaGroupData.GenderIds),
                    clConnObj.GetSqlParam("@rEmployeeTypeIds",SqlDbType.NVarChar,CriteriaGroupData.EmployeeTypeIds),
                    clConnObj.GetSqlParam("@rGradeIds",SqlDbType.NVarChar,CriteriaGroupData.GradeIds),
                    clConnObj.GetSqlParam("@rDesignationIds",SqlDbType.NVarChar,CriteriaGroupData.DesignationIds),
                    clConnObj.GetSqlParam("@rDepartmentGroupIds",SqlDbType.NVarChar,CriteriaGroupData.DepartmentGroupIds),
                    clConnObj.GetSqlParam("@rFunctionIds",SqlDbType.NVarChar,CriteriaGroupData.FunctionIds),
                    clConnObj.GetSqlParam("@rCompanyIds",SqlDbType.NVarChar,CriteriaGroupData.CompanyIds),
                    clConnObj.GetSqlParam("@rCompanyGroupIds",SqlDbType.NVarChar,CriteriaGroupData.CompanyGroupIds),
                    clConnObj.GetSqlParam("@rSectorIds",SqlDbType.NVarChar,CriteriaGroupData.SectorIds),
                    clConnObj.GetSqlParam("@rVerticalIds",SqlDbType.NVarChar,CriteriaGroupData.VerticalIds),
                    clConnObj.GetSqlParam("@rAgeFrom",SqlDbType.SmallInt, CriteriaGroupData.AgeFrom.ToString()),
                    clConnObj.GetSqlParam("@rAgeTo",SqlDbType.SmallInt, CriteriaGroupData.AgeTo.ToString()),
                    clConnObj.GetSqlParam("@rFrequencyMonths",SqlDbType.Int,CriteriaGroupData.FrequencyMonths.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,CriteriaGroupData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CriteriaGroupData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, CriteriaGroupData.UpdatedUserId.ToString()),

                });

                // Takes the first row the procedure returns; FirstOrDefault yields null when no
                // row comes back.
                ResultData = ResultList.FirstOrDefault();

                // Area rows are written only when the header call reports a positive Code and the
                // caller supplied at least one area. For example, Code 1 with two areas calls
                // CreateCriteriaGroupArea for both, while Code 0 or an empty list skips it. The
                // null check comes before Count so a missing list does not throw.
                if (ResultData.Code > 0 && CriteriaGroupData.CriteriaGroupAreaDataList != null && CriteriaGroupData.CriteriaGroupAreaDataList.Count > 0)
                {
                    // ResultData.Id is turned into text and parsed back to int, so the id must fit
                    // in an int. Each area row is linked to this returned id rather than to
                    // CriteriaGroupData.Id. The status that CreateCriteriaGroupArea returns is not
                    // examined here.
                    await CreateCriteriaGroupArea(int.Parse(ResultData.Id.ToString()), CriteriaGroupData.CriteriaGroupAreaDataList);
                }

            }
            catch (Exception el)
            {
                // A failure in either the header call or the area calls is logged and swallowed;
                // the caller gets whatever ResultData held at that moment.
                Log.Error(el, el.Message);
            }
            return ResultData;
        }

        public async Task<List<CommonIDTitle<int, string>>> DepartmentGroupCheckBoxChanged(string CheckboxValues)
        {
            // Stays empty if the query throws, so the caller always receives a list.
            List<CommonIDTitle<int, string>> Result = new List<CommonIDTitle<int, string>>();
            try
            {

                // Lists active departments of the session's organisation whose DepartmentGroupId
                // appears in the comma-separated CheckboxValues, which sCommon.fnsplit splits on
                // ','. When CheckboxValues is null or empty, the OR branch holds for every row and
                // all active departments come back. For "3,5", only departments in groups 3 and 5
                // are returned. The inner join keeps only departments whose group id matches a row
                // in tDepartmentGroupMaster. Rows are ordered by department title.
                string qry = "select ODM.Id,ODM.Title from sCommon.tOrganizationDepartmentMaster ODM inner join sCommon.tDepartmentGroupMaster DGM on DGm.Id=ODM.DepartmentGroupId where ODM.IsObsolete = @rIsObsolete and ODM.OrgId = @rOrgId AND (ISNULL(ODM.DepartmentGroupId,0) IN(SELECT item FROM sCommon.fnsplit(@rDepartmentGroupIds,',')) OR ISNULL(@rDepartmentGroupIds,'')='') order by ODM.Title";
                // @rOrgId comes from SecuritySession.UserProfile, not from the argument, so the
                // list depends on the signed-in user's organisation. @rIsObsolete is fixed at 0 so
                // only active rows are returned.
                var Resultant = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, CheckboxValues),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, "0")});
                // Materialises the rows into a list of id and title pairs for the checkbox list.
                Result = Resultant.ToList();
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return Result;
        }


        /// <summary>
        /// Fills one CriteriaGroup with every master list used as a checkbox source on the
        /// criteria-group form.
        /// </summary>
        public async Task<CriteriaGroup> GetCheckBoxLists()
        {
            CriteriaGroup criteriaGroup = new CriteriaGroup();
            try
            {
                string qry = string.Empty;

                // Each master list below is read by its own query and stored on one property of
                // criteriaGroup. The queries run one after another, so an exception in any of them
                // leaves the later properties unset while the earlier ones stay filled.
                qry = "Select Id,Title from sCommon.tDepartmentGroupMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                // When the user configuration value sHrm.DepartmentGroupLocationWise parses as
                // true, department groups are limited to those mapped to the session's location
                // through tLocationDepartmentGroup. Boolean.Parse accepts only "True" or "False"
                // (any case, surrounding spaces allowed). Any other text, including null, throws
                // and sends control to the catch before any list is loaded.
                if (Boolean.Parse((ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"))))
                {
                    qry = "Select Id,Title from sCommon.tDepartmentGroupMaster DGM inner join sHrm.tLocationDepartmentGroup LDG On LDG.DepartmentGroupId=DGM.id and LDG.LocationId=@LocationId WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                }

                // @LocationId is always supplied, though only the location-wise query refers to
                // it.
                var Result = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam ("@LocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
               });
                criteriaGroup.DepartmentGroupList = Result.ToList();

                // Functions, target groups, employee types, grades, designations, sectors,
                // verticals, company groups and companies are each filtered by the session
                // organisation and IsObsolete = 0, and ordered by title.
                qry = "Select Id,Title from sCommon.tFunctionMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result1 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.Function = Result1.ToList();

                qry = "Select Id,Title from sHrm.tTargetGroupMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result2 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.TargetGroup = Result2.ToList();

                // Process types and genders are not filtered by organisation, and their IsObsolete
                // parameter is sent as Bit rather than Int.
                qry = "Select Id,Title from sCommon.tProcessTypeMaster WHERE IsObsolete=@IsObsolete order by title";
                var Result3 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                   clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Bit, "0")
               });
                criteriaGroup.ProcessType = Result3.ToList();

                qry = "Select Id,Title from sCommon.tGenderMaster WHERE IsObsolete=@IsObsolete order by title";
                var Result4 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Bit, "0")
                 });
                criteriaGroup.Gender = Result4.ToList();

                qry = "Select Id,Title from sHrm.tEmployeeTypeMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result5 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.EmployeeType = Result5.ToList();

                qry = "Select Id,Title from sHrm.tGradeMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result6 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.Grade = Result6.ToList();

                qry = "Select Id,Title from sHrm.tEmployeeDesignationMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result7 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.Designation = Result7.ToList();

                qry = "Select Id,Title from sHrm.tSectorMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result8 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                // Sector master rows are stored in the Business property.
                criteriaGroup.Business = Result8.ToList();

                qry = "Select Id,Title from sHrm.tVerticalMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result9 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.Vertical = Result9.ToList();

                qry = "Select Id,Title from sHrm.tCompanyGroupMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result10 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.CompanyGroup = Result10.ToList();

                qry = "Select Id,Title from sHrm.tEmployeeCompanyMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                var Result11 = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(qry, CommandType.Text, new SqlParameter[] {
                        clConnObj.GetSqlParam ("@OrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@IsObsolete", SqlDbType.Int, "0")
               });
                criteriaGroup.Company = Result11.ToList();

            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            // Returned even after a logged failure, possibly with only some of its lists filled.
            return criteriaGroup;
        }
        public async Task<List<CriteriaGroup>> GetCriteriaGroupList(CriteriaGroup CriteriaGroupObject)
        {
            // Starts empty, so a failed query returns an empty list rather than null.
            List<CriteriaGroup> CriteriaGroupList = new List<CriteriaGroup>();
            string sQry = "sExamination.pCriteriaGroupGet";
            try
            {
                // Filters pCriteriaGroupGet by the id, organisation and title of the passed
                // object. How a zero id or an empty title is treated is up to the procedure.
                var ResultList = await clConnObj.ExecuteSQLAsync<CriteriaGroup>(sQry, CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, CriteriaGroupObject.Id.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CriteriaGroupObject.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,CriteriaGroupObject.Title)
                });
                CriteriaGroupList = ResultList.ToList();
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return CriteriaGroupList;
        }
        public async Task<int> CreateCriteriaGroupArea(int CriteriaGroupId, List<CriteriaGroup> CriteriaGroupDataList)
        {
            // Stays 0 when the list is empty or the first call throws.
            int StatusCode = 0;
            try
            {
                string sQry = "sExamination.pCriteriaGroupAreaAdd";
                // Makes one procedure call per area, all under the same CriteriaGroupId. The calls
                // are not grouped in a transaction here, so areas inserted before a failing call
                // stay in place.
                foreach (var item in CriteriaGroupDataList)
                {
                    string ok = await clConnObj.ExecuteSQLScalarAsync (sQry, CommandType.StoredProcedure, new SqlParameter[] {
                         clConnObj.GetSqlParam ("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupId.ToString ()),
                        clConnObj.GetSqlParam ("@rAreaId", SqlDbType.Int, item.AreaId.ToString ()),
                        clConnObj.GetSqlParam ("@rIsObsolete", SqlDbType.Bit,item.IsObsolete.ToString()),
                        clConnObj.GetSqlParam ("@rIsSubAreaEntry", SqlDbType.Bit,item.IsSubAreaEntry.ToString()),
                        clConnObj.GetSqlParam ("@rAreaTypeId", SqlDbType.SmallInt,item.AreaTypeId.ToString()),
                        clConnObj.GetSqlParam ("@rOrgId", SqlDbType.Int,item.OrgId.ToString()),

                    });

                    // StatusCode is overwritten on every pass, so the method returns the scalar
                    // from the last area only; codes 1, 0, 1 return 1. Convert.ToInt32 turns a
                    // null string into 0, while non-numeric text throws and is logged.
                    StatusCode = Convert.ToInt32(ok);
                }

            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return StatusCode;
        }



        public async Task<List<CriteriaGroup>> GetCriteriaGroupAreaList(int CriteriaGroupId, int OrgId, int AreaType)
        {
            // Returned empty if the call fails.
            List<CriteriaGroup> CriteriaGroupAreaList = new List<CriteriaGroup>();
            string sQry = "sExamination.pCriteriaGroupAreaGet";
            try
            {
                // Organisation and area type come from the arguments instead of the session, so
                // the caller sets the scope. AreaType is sent as Int under the parameter name
                // @rAreTypeId.
                var ResultList = await clConnObj.ExecuteSQLAsync<CriteriaGroup>(sQry, CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConnObj.GetSqlParam ("@rAreTypeId", SqlDbType.Int, AreaType.ToString ())
                });
                CriteriaGroupAreaList = ResultList.ToList();
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return CriteriaGroupAreaList;
        }



        public async Task<int> DeleteCriteriaGroup(int CriteriaGroupId, int OrgId)
        {
            // Stays 0 when the call throws.
            int ReturnCode = 0;
            string sQry = "[sExamination].[pCriteriaGroupDelete]";
            try
            {
                // Sends only the group id and the organisation to the delete procedure.
                string Code = await clConnObj.ExecuteSQLScalarAsync(sQry, CommandType.StoredProcedure, new SqlParameter[]
                {
                        clConnObj.GetSqlParam ("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupId.ToString ()),
                        clConnObj.GetSqlParam ("@rOrgId", SqlDbType.Int, OrgId.ToString ()),
                });

                // The scalar becomes the method's result; a null scalar converts to 0, the same
                // value a logged exception leaves.
                ReturnCode = Convert.ToInt32(Code);
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ReturnCode;
        }
        public async Task<DataSet> CriteriaGroupDetailListGet(int idHiddenField)
        {
            // If the call fails, an empty DataSet with no tables is returned.
            DataSet ds = new DataSet();
            try
            {
                // The organisation comes from the session. Any id below 1, for example 0 or -5, is
                // sent as "0", so a group that has not been saved yet queries with id 0.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pCriteriaGroupDetailListGet]",CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rCriteriaGroupId",SqlDbType.Int, idHiddenField < 1 ? "0" : idHiddenField.ToString()),
                }); 

            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ds;
        }
        
        public async Task<List<CriteriaGroup>> GetCriteriaGroupSubAreaList(CriteriaGroup CriteriaGroupSubAreaData)
        {
            // Starts empty so a failure returns an empty list.
            List<CriteriaGroup> CriteriaGroupSubAreaList = new List<CriteriaGroup>();
            try
            {
                // The group id is read from Id of the passed object, together with its AreaId,
                // AreaTypeId and OrgId.
                var ResultList = await clConnObj.ExecuteSQLAsync<CriteriaGroup>("sExamination.pCriteriaGroupSubAreaGet", CommandType.StoredProcedure, new SqlParameter[]{
                      clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupSubAreaData.Id.ToString()),
                      clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, CriteriaGroupSubAreaData.AreaId.ToString()),
                      clConnObj.GetSqlParam("@rAreaTypeId", SqlDbType.SmallInt,CriteriaGroupSubAreaData.AreaTypeId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CriteriaGroupSubAreaData.OrgId.ToString())


                });
                CriteriaGroupSubAreaList = ResultList.ToList();
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return CriteriaGroupSubAreaList;

        }
        public async Task<DataSet> CriteriaGroupDetailListAdd(long id, CriteriaGroup.CriteriaGroupDetail criteriaGroupDetailList)
        {
            // Starts as an empty DataSet, which is what a failed call returns.
            DataSet ds = new DataSet();
            try
            {
                // Calls pCriteriaGroupDetailListAdd for one detail of group id, with organisation
                // and user taken from the session. The detail's TestFrequency is sent under the
                // name @rHazardTime. Whatever result sets the procedure returns come back as a
                // DataSet.
                ds =  await clConnObj.getDataSetAsync("[sExamination].[pCriteriaGroupDetailListAdd]", CommandType.StoredProcedure
                    , new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rCriteriaGroupId",SqlDbType.Int, id.ToString()),
                        clConnObj.GetSqlParam("@rCriteriaGroupDetailId",SqlDbType.Int, criteriaGroupDetailList.CriteriaGroupDetailId.ToString()),
                        clConnObj.GetSqlParam("@rHazardTime",SqlDbType.Int, criteriaGroupDetailList.TestFrequency.ToString()),
                        clConnObj.GetSqlParam("@rAreaId",SqlDbType.Int, criteriaGroupDetailList.AreaId.ToString())
                    
                    
                    }); 
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ds;
        }
        public async Task<int> CreateCriteriaGroupSubArea(List<CriteriaGroup> CriteriaGroupSubAreaDataList)
        {
            // Stays 0 for an empty list.
            int StatusCode = 0;
            try
            {
                string sQry = "sExamination.pCriteriaGroupSubAreaAdd";
                // Unlike CreateCriteriaGroupArea, each item carries its own group id in Id, so one
                // call can touch several groups. As there, the returned code is the last item's
                // scalar, and earlier rows stay written if a later call throws.
                foreach (var item in CriteriaGroupSubAreaDataList)
                {
                    string Code = await clConnObj.ExecuteSQLScalarAsync (sQry, CommandType.StoredProcedure, new SqlParameter[] {
                         clConnObj.GetSqlParam ("@rCriteriaGroupId", SqlDbType.Int, item.Id.ToString ()),
                        clConnObj.GetSqlParam ("@rAreaId", SqlDbType.Int, item.AreaId.ToString ()),
                        clConnObj.GetSqlParam ("@rSourceTypeId", SqlDbType.Int, item.SourceTypeId.ToString ()),
                        clConnObj.GetSqlParam ("@rSourceId", SqlDbType.Int,item.SourceId.ToString()),
                        clConnObj.GetSqlParam ("@rIsObsolete", SqlDbType.Bit,item.IsObsolete.ToString()),
                    });

                    StatusCode = Convert.ToInt32(Code);
                }

            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return StatusCode;
        }
        public async Task<DataSet> BindEmployeeData(CriteriaGroup Data)
        {
            // Empty DataSet on failure.
            DataSet ds = new DataSet();
            string sQry = "[sExamination].[pPeriodicExaminationSearchDataListGet_NEW]";
            try
            {
                // Null id-list strings are replaced by "" so the procedure receives empty text
                // rather than NULL for those filters; Remark, EmployeeCode and DueMonths are sent
                // as they are. FromDate and ToDate are formatted as yyyy-MM-dd text, which drops
                // any time part, and sent as DateTime. pageindex and PageSize are forwarded for
                // paging.
                ds = await clConnObj.getDataSetAsync (sQry, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Data.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Data.Remark),
                    clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.SmallInt,Data.AgeFrom.ToString()),
                    clConnObj.GetSqlParam("@rAgeTo", SqlDbType.SmallInt,Data.AgeTo.ToString()),
                    clConnObj.GetSqlParam("@rFrequencyMonths", SqlDbType.Int,Data.FrequencyMonths.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, Data.DepartmentIds ?? ""),
                    clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, Data.TargetGroupIds ?? ""),
                    clConnObj.GetSqlParam("@rProcessTypeIds", SqlDbType.NVarChar, Data.ProcessTypeIds ?? ""),
                    clConnObj.GetSqlParam("@rGenderIds", SqlDbType.NVarChar, Data.GenderIds ?? ""),
                    clConnObj.GetSqlParam("@rEmployeeTypeIds", SqlDbType.NVarChar, Data.EmployeeTypeIds ?? ""),
                    clConnObj.GetSqlParam("@rGradeIds", SqlDbType.NVarChar, Data.GradeIds ?? ""),
                    clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, Data.DesignationIds ?? ""),
                    clConnObj.GetSqlParam("@rStoreLocationIds", SqlDbType.NVarChar, Data.StoreLocationIds ?? ""),
                    clConnObj.GetSqlParam("@rEmpCode",SqlDbType.NVarChar,Data.EmployeeCode),
                    clConnObj.GetSqlParam("@rDueMonths",SqlDbType.NVarChar,Data.DueMonths),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,Data.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rPageIndex",SqlDbType.Int,Data.pageindex.ToString()),
                    clConnObj.GetSqlParam("@rCompanyid",SqlDbType.NVarChar, Data.CompanyIds ?? ""),
                    clConnObj.GetSqlParam("@rPageSize",SqlDbType.Int,Data.PageSize.ToString()),
                    clConnObj.GetSqlParam("@rRoundids",SqlDbType.NVarChar, Data.Round ?? ""),
                    clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime,Data.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,Data.ToDate.ToString("yyyy-MM-dd")),
                });
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ds;
        }
        public async Task<DataSet> BindEmployeeDatas(CriteriaGroup Data)
        {
            DataSet ds = new DataSet();
            string sQry = "[sExamination].[pGetAudiometryAndXRAYData]";
            try
            {
                // Uses the same kind of filter set as BindEmployeeData but calls
                // pGetAudiometryAndXRAYData. Id lists are sent without the null-to-empty
                // substitution, AreaId is sent as @rTestId, and LocationId is passed as NVarChar.
                // There are no paging or date parameters, and EmployeeSubTypeIds and
                // DesignatedPositionIds are sent as well.
                ds = await clConnObj.getDataSetAsync(sQry, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Data.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Data.Remark),
                     clConnObj.GetSqlParam("@rProcessTypeIds", SqlDbType.NVarChar,Data.ProcessTypeIds),
                    clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.SmallInt,Data.AgeFrom.ToString()),
                    clConnObj.GetSqlParam("@rAgeTo", SqlDbType.SmallInt,Data.AgeTo.ToString()),
                    clConnObj.GetSqlParam("@rFrequencyMonths", SqlDbType.Int,Data.FrequencyMonths.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, Data.DepartmentIds),
                    clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, Data.TargetGroupIds),
                    clConnObj.GetSqlParam("@rGenderIds", SqlDbType.NVarChar, Data.GenderIds),
                    clConnObj.GetSqlParam("@rEmployeeTypeIds", SqlDbType.NVarChar, Data.EmployeeTypeIds),
                    clConnObj.GetSqlParam("@rGradeIds", SqlDbType.NVarChar, Data.GradeIds),
                    clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, Data.DesignationIds),
                    clConnObj.GetSqlParam("@rStoreLocationIds", SqlDbType.NVarChar, Data.StoreLocationIds),
                    clConnObj.GetSqlParam("@rEmpCode",SqlDbType.NVarChar,Data.EmployeeCode),
                    clConnObj.GetSqlParam("@rDueMonths",SqlDbType.NVarChar,Data.DueMonths),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.NVarChar,Data.LocationId),
                    clConnObj.GetSqlParam("@rCompanyid",SqlDbType.NVarChar, Data.CompanyIds),
                    clConnObj.GetSqlParam("@rTestId",SqlDbType.Int, Data.AreaId.ToString ()),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeIds",SqlDbType.NVarChar, Data.EmployeeSubTypeIds),
                    clConnObj.GetSqlParam("@rDesignatedPositionIds",SqlDbType.NVarChar, Data.DesignatedPositionIds),

                });
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ds;
        }
        public async Task<DataSet> BindDropDown(int cid)
        {
            DataSet ds = new DataSet();
            string sQry = "[sExamination].[pBindDropdown]";
            try
            {
                // Sends only cid; which lists come back, and in how many tables, is up to
                // pBindDropdown.
                ds = await clConnObj.getDataSetAsync(sQry, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rcid",SqlDbType.Int, cid.ToString()),
                });
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ds;
        }
        public async Task<List<CriteriaGroup>> BindCriteriaGroupEmployeeData(CriteriaGroup Data)
        {
            // Starts empty and is returned as is if the search fails.
            List<CriteriaGroup> CriteriaGroup = new List<CriteriaGroup>();
            string sQry = "[sExamination].[pSearchCriteriaGroupDataGet]";
            try
            {
                // Sorting, paging and a global search text come from the passed object.
                // IsAscendingOrder is sent as "1" or "0" for the Bit parameter, and a null
                // StoreLocationIds becomes "" as in BindEmployeeData.
                IEnumerable<CriteriaGroup> Result = await clConnObj.ExecuteSQLAsync<CriteriaGroup>(sQry, CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Data.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, Data.StoreLocationIds == null ? "" : Data.StoreLocationIds),
                        clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, Data.Id.ToString()),
                        clConnObj.GetSqlParam ("@SortColumnName", SqlDbType.NVarChar, Data.SortColumnName),
                        clConnObj.GetSqlParam ("@IsAscendingOrder", SqlDbType.Bit, Data.IsAscendingOrder?"1":"0"),
                        clConnObj.GetSqlParam ("@PageNumber", SqlDbType.Int, Data.PageNumber.ToString()),
                        clConnObj.GetSqlParam ("@PageSize", SqlDbType.Int, Data.PageSize.ToString()),
                        clConnObj.GetSqlParam ("@GlobalSearch", SqlDbType.NVarChar, Data.GlobalSearch)
                    });
                CriteriaGroup = Result.ToList();
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return CriteriaGroup;
        }
        public async Task<DataTable> AddToFreezeList(CriteriaGroup Data)
        {
            DataSet ds = new DataSet();
            string sQry = "[sExamination].[pGetFlagEmployeesBySetupGroupByCodeN]";
            try
            {
                // Looks up employees by the EmployeeCode text, with the setup id taken from Round.
                // Both parameters use the GetSqlParam overload that also takes a size, here 300.
                ds = await clConnObj.getDataSetAsync (sQry, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,300, Data.EmployeeCode) ,
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,300, Data.Round.ToString()) ,
                });
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            // Only the first result table is handed back to the caller.
            return ds.Tables[0];
        }
        public async Task<DataTable> GetPeriodicFreezeData( CriteriaGroup Data)
        {
            DataSet ds = new DataSet();
            string sQry = "sExamination.pPeriodicFreezeGet";
            try
            {
                // Pairs the Id column with the SetupEmployeeId property and passes that pair to
                // customMapper for the Setup type, on its own clConn instance.
                Dictionary<string, string> maps = new Dictionary<string, string>(){
                                                                                {"Id", "SetupEmployeeId"}
                                                                            };
                clConnObj.customMapper<Setup>(maps);
                // The setup id again comes from Round; the result is read as a DataSet, and only
                // its first table is returned.
                ds = await clConnObj.getDataSetAsync (sQry, CommandType.StoredProcedure, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, Data.Round.ToString()),
                });
            }
            catch (Exception el)
            {
                Log.Error(el, el.Message);
            }
            return ds.Tables[0];
        }
    }


}
