/*
 * Reads and writes examination-related records in SQL Server through the clConn helper, mostly by
 * calling stored procedures and in two places by running inline SQL text. Most methods build a
 * SqlParameter array with clConn.GetSqlParam, passing each value as a string. They then run it
 * with getDataSetAsync, ExecuteSQLScalarAsync, ExecuteSQLAsync<T> or ExecuteNonQuerySQL and return
 * a DataSet, mapped entities or a scalar converted to a number. The only stored state is the
 * injected connection-string options, and each clConn is built fresh from them. Most methods catch
 * every exception, log it with Serilog and return their starting value, so an empty, null or zero
 * result can also mean a failed call.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.Examination;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminationCommonDB
    {
        /// <summary>
        /// Connection settings handed to every clConn and to the ExaminationDiagnosisDB that this
        /// class builds; it is the only field and is set once in the constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExaminationCommonDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied property: every read builds a new clConn from the stored options, and
        /// nothing from one read is kept for the next.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Looks up the logged-in user's SourceId with an inline text query keyed by the session's
        /// UserId. The SQL isnull turns a stored NULL into 0, so a user with no SourceId still
        /// yields a numeric 0 rather than a DBNull cell.
        /// </summary>
        public async Task<DataSet> GetSourceId()
        {
            DataSet ds = new DataSet();
            try
            {
                string query = @"select isnull(SourceId,0) as SourceId from sSecurity.tUser where Id = @rUserId";
                // SecuritySession.UserProfile is read while the parameters are built inside the
                // try, so an unset profile is logged and the method returns a DataSet with no
                // tables.
                ds = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                });
            }
            catch (Exception ex)
            {
                // Catching here makes the method return its starting DataSet. The exception goes
                // to the Serilog static logger, with its own message used as the message template,
                // a pattern repeated in almost every method below.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Runs pExaminationPreviousNextGet with the examination, setup and two flag values passed
        /// straight through. The method gives the flags no meaning of its own, so their values must
        /// match what the procedure expects. On any failure the caller gets a new DataSet with no
        /// tables rather than null.
        /// </summary>
        public async Task<DataSet> ExaminationPrevious(long examId, int setupId, int flag, int resFlag)
        {
            DataSet Ds = new DataSet();
            try
            {
                // This GetSqlParam overload also takes a size, 8 for BigInt and 4 for Int, which
                // are the byte widths of those SQL types.
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationPreviousNextGet]", CommandType.StoredProcedure,
                     new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, 8, examId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4,setupId.ToString()),
                        clConnObj.GetSqlParam("@rFlag",SqlDbType.Int,4,flag.ToString()),
                        clConnObj.GetSqlParam("@rResFlag",SqlDbType.Int,4,resFlag.ToString()),
                      });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Ds;
        }
        /// <summary>
        /// Inserts one periodic-freeze employee row built from a Setup object and returns the
        /// procedure's scalar as a long. Convert.ToInt64 turns a null scalar into 0 and throws
        /// FormatException on non-numeric text, which is logged, so 0 comes back in both cases.
        /// Callers cannot tell either case apart from a real 0 result.
        /// </summary>
        public async Task<long> CreatePeriodicFreezeEmployeeAdd(Setup SetupData)
        {
            long Result = 0;
            string _PeriodicFreezeEmployeeAdd = "sExamination.pPeriodicFreezeEmployeeAdd";
            try
            {
                // PlannedExaminationDate is sent as a yyyy-MM-dd string, so any time of day is
                // dropped, and a null date is passed as null instead of being formatted. The ids
                // go through ToString.
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeAdd, CommandType.StoredProcedure,
                                           new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,SetupData.EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int,SetupData.TargetGroupId.ToString()),
                        clConnObj.GetSqlParam("@rPlannedExaminationDate", SqlDbType.DateTime,SetupData.PlannedExaminationDate==null?null:Convert.ToDateTime(SetupData.PlannedExaminationDate).ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 200, SetupData.CreatedUserId.ToString()),
                                           });
                Result = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Takes the same first four parameters as ExaminationPrevious plus a VarChar code of up to
        /// 200 characters, sent to pExaminationDetailByCode. A null code makes code.ToString()
        /// throw inside the try, so the call is skipped and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> GetExaminationDetailsByCode(long examId, int setupId, int flag, int resFlag, string code)
        {
            DataSet Ds = new DataSet();
            try
            {
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationDetailByCode]", CommandType.StoredProcedure,
                     new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, 8, examId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4,setupId.ToString()),
                        clConnObj.GetSqlParam("@rFlag",SqlDbType.Int,4,flag.ToString()),
                        clConnObj.GetSqlParam("@rResFlag",SqlDbType.Int,4,resFlag.ToString()),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,200,code.ToString()),


                      });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Ds;
        }
        /// <summary>
        /// Returns the scalar from pSetupEmployeeTargetGroupGet as text without conversion.
        /// TargetGroupName starts as an empty string, and that is what the caller receives when the
        /// call throws. Whatever ExecuteSQLScalarAsync yields for an empty result is passed on
        /// unchanged.
        /// </summary>
        public async Task<string> GetEmployeeTargetGroup(long EmployeeId)
        {
            string TargetGroupName = "";
            string _GetEmployeeTargetGroup = "sExamination.pSetupEmployeeTargetGroupGet";
            try
            {
                TargetGroupName = await clConnObj.ExecuteSQLScalarAsync(_GetEmployeeTargetGroup, CommandType.StoredProcedure,
                                          new SqlParameter[] {
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()),

                                          });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return TargetGroupName;
        }
        /// <summary>
        /// Reads a process id for a setup via pGetProcessIdFromSetupArea. Convert.ToInt32 maps a
        /// null scalar to 0 and throws on text that is not an integer; that exception is logged and
        /// 0 is returned. So 0 stands for no value and for failure alike.
        /// </summary>
        public async Task<int> getProccessIdFromRound(int setupId)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetProcessIdFromSetupArea]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,setupId.ToString()),

                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }
        /// <summary>
        /// Uses the same scalar-to-int pattern as getProccessIdFromRound, keyed by examination id,
        /// so 0 is returned both for a null scalar and when the call fails.
        /// </summary>
        public async Task<int> GetDiagnosisStatus(long examinationId)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetDiagnosisStatus]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,examinationId.ToString()),
                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }
        public async Task<DataSet> BindParameterList(int setupId, int targetGroupId, int genderId)
        {
            DataSet Ds = new DataSet();
            try
            {
                int flag = 1;
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pGetParametersScrollNg]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, targetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, flag.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, genderId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Ds;
        }
        /// <summary>
        /// Loads body-part dropdown data for one organization. The command runs on a locally built
        /// clConn while its parameter comes from clConnObj. Both are constructed from the same
        /// options, and the other methods that declare oDB repeat this pattern.
        /// </summary>
        public async Task<DataSet> LoadBodyPartDropDown(int orgId)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pLoadBodyPartDropDownNg]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Fetches body-part rows for one main id from pGetAllBodyPartsOPDExaminationByIdNg,
        /// passing the id with the 4-byte Int size. An empty DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> BindBodyPartImages(int bid)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pGetAllBodyPartsOPDExaminationByIdNg]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rMainId", SqlDbType.Int,4,bid.ToString()),
                    });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Reads one examination through pExaminationDetaileGet and maps the first row onto an
        /// Examination. FirstOrDefault yields null when no row comes back, and the starting null is
        /// kept when anything throws, so callers must handle null in both cases.
        /// </summary>
        public async Task<Examination> GetExaminationDetaile(long examinationId, int MainTyepId)
        {
            Examination ExaminationData = null;
            string _getExaminationDetaile = "[sExamination].[pExaminationDetaileGet]";
            try
            {
                // Pairs result column names with Examination property names, for example
                // ExaminationId with Id, EmployeeDesignation with Designation and MobileNumber
                // with MobileNo.
                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
            {
                { "ExaminationId", "Id" },
                { "StoreLocationName", "StoreLocation" },
                { "LocationName", "Location" },
                { "EmployeeDesignation", "Designation" },
                { "RelationName", "Relation" },
                { "OrganizationDepartmentId" , "DepartmentId"},
                { "EmployeeDesignationId" , "DesignationId"},
                 { "ProcessTypeId" , "ProcessId"},
                 {"MobileNumber","MobileNo" }

            };
                // Hands the pairs for the Examination type to customMapper ahead of the
                // ExecuteSQLAsync call that materializes Examination rows; adding a renamed column
                // means adding a pair here.
                clConnObj.customMapper<Examination>(dbColumnTomodelColumnMapper);

                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>(_getExaminationDetaile, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTyepId", SqlDbType.Int, MainTyepId.ToString()),
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationData;
        }
        /// <summary>
        /// Returns the chart rows for an examination. It returns null rather than an empty list
        /// when the procedure returns nothing or the call fails, so callers must check for null
        /// before iterating.
        /// </summary>
        public async Task<List<IshiharaChartMaster>> GetIshiharaChartMaster(long ExaminationId)
        {
            List<IshiharaChartMaster> IshiharaChartMasterDataList = new List<IshiharaChartMaster>();
            string _getIshiharaChartMaster = "[sExamination].[pIshiharaChartMasterGet]";
            try
            {
                IshiharaChartMasterDataList = (await clConnObj.ExecuteSQLAsync<IshiharaChartMaster>(_getIshiharaChartMaster, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (IshiharaChartMasterDataList.Count > 0)
            {
                return IshiharaChartMasterDataList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Deletes chart answers for a source id. A sourceId of 0 or below skips the database
        /// entirely and returns 0. Otherwise the scalar is converted with Convert.ToInt32 and
        /// widened to long, and a failure also returns 0.
        /// </summary>
        public async Task<long> DeleteIshiharaChartMaster(long sourceId)
        {
            long Result = 0;
            try
            {
                List<IshiharaChartMaster> IshiharaChartMasterDataList = new List<IshiharaChartMaster>();
                if (sourceId > 0)
                {
                    string strresult = await clConnObj.ExecuteSQLScalarAsync("sExamination.pIshiharaChartDelete", CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@SourceId", SqlDbType.BigInt, sourceId.ToString()),
                        });
                    Result = Convert.ToInt32(strresult);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Fetches the full-view rows for one examination source with pFullViewGet, sending eight
        /// identifying fields of ViewData as strings. Returns an empty list, never null, when
        /// nothing matches or the call fails.
        /// </summary>
        public async Task<List<FullView>> GetFullViewDetails(FullView ViewData)
        {
            // ViewData is read here, before the try, so a null argument throws to the caller
            // instead of being logged.
            long AreaId = ViewData.AreaId == null ? 0 : ViewData.AreaId;
            string _Get_GetFullView = "sExamination.pFullViewGet";
            List<FullView> ViewList = new List<FullView>();
            try
            {
                var Result = await clConnObj.ExecuteSQLAsync<FullView>(_Get_GetFullView, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ViewData.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ViewData.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ViewData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, ViewData.AreaId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ViewData.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ViewData.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ViewData.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt,ViewData.Age.ToString()),

                    });
                ViewList = Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ViewList;
        }
        /// <summary>
        /// Uses the same parameters and result handling as GetFullViewDetails(FullView), but calls
        /// pFullViewArchieveGet. ViewData is likewise read before the try, so a null argument
        /// throws to the caller.
        /// </summary>
        public async Task<List<FullView>> GetFullViewArchieveDetails(FullView ViewData)
        {
            long AreaId = ViewData.AreaId == null ? 0 : ViewData.AreaId;
            string _Get_GetFullView = "sExamination.pFullViewArchieveGet";
            List<FullView> ViewList = new List<FullView>();
            try
            {
                var Result = await clConnObj.ExecuteSQLAsync<FullView>(_Get_GetFullView, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ViewData.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ViewData.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ViewData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, ViewData.AreaId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ViewData.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ViewData.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ViewData.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt,ViewData.Age.ToString()),


                    });
                ViewList = Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ViewList;
        }
        /// <summary>
        /// Get List From FullView
        /// </summary>
        public async Task<List<FullView>> GetFullViewDetails(List<FullView> ViewData)
        {

            Dictionary<string, List<FullView>> FullDetails = new Dictionary<string, List<FullView>>();
            List<FullView> ViewList = new List<FullView>();
            string _Get_GetFullView = "sExamination.pFullViewGet";
            FullView FullView = new FullView();
            try
            {
                // Runs pFullViewGet once per input item, in input order, and wraps each result set
                // in a new FullView whose FullViewList holds the rows. If one call throws, the
                // loop stops, the error is logged and the entries built so far are returned. A
                // null ViewData throws inside the try and yields an empty list.
                foreach (var item in ViewData)
                {
                    // A fresh FullView per item keeps each entry's FullViewList separate; adding
                    // one shared object would make every list entry the same reference.
                    FullView = new FullView();
                    var Result = await clConnObj.ExecuteSQLAsync<FullView>(_Get_GetFullView, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, item.SourceId.ToString()),

                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, item.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, item.AreaId.ToString()),

                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, item.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, item.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, item.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt,item.Age.ToString()),


                        });
                    FullView.FullViewList = Result.ToList();
                    ViewList.Add(FullView);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ViewList;
        }

        /// <summary>
        /// Lists areas for a participant in an examination via pParticipantAreaGet_NEW. The
        /// employee parameter is filled from ParticipantSourceId, and IsAreaExposurewise is sent as
        /// given in an NVarChar parameter. An empty result and a failure both return null rather
        /// than an empty list.
        /// </summary>
        public async Task<List<ExaminationAreaEntity>> GetAreaPartcipantList(Examination examinationobj, bool selectedOnly, string IsAreaExposurewise)
        {

            List<ExaminationAreaEntity> AreaOrganizationList = new List<ExaminationAreaEntity>();
            try
            {

                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
                {
                { "EmployeeAreaId", "Id" }
                };
                // Registers the single EmployeeAreaId-to-Id pair for ExaminationAreaEntity before
                // the read, so the area row id lands in Id.
                clConnObj.customMapper<ExaminationAreaEntity>(dbColumnTomodelColumnMapper);
                var AreaList = await clConnObj.ExecuteSQLAsync<ExaminationAreaEntity>("sExamination.pParticipantAreaGet_NEW", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationobj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examinationobj.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationobj.ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationMainTypeId", SqlDbType.Int, examinationobj.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationobj.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rIsAreaExposurewise",SqlDbType.NVarChar,IsAreaExposurewise),
                        clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int,examinationobj.CriteriaGroupId.ToString()),

                    });
                AreaOrganizationList = AreaList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (AreaOrganizationList.Count > 0)
            {
                return AreaOrganizationList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Matches GetAreaPartcipantList in parameters, mapping and null-on-empty handling, but
        /// reads pArchiveParticipantAreaGet_NEW.
        /// </summary>
        public async Task<List<ExaminationAreaEntity>> GetArchiveAreaPartcipantList(Examination examinationobj, bool selectedOnly, string IsAreaExposurewise)
        {

            List<ExaminationAreaEntity> AreaOrganizationList = new List<ExaminationAreaEntity>();
            try
            {

                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
                {
                { "EmployeeAreaId", "Id" }
                };
                clConnObj.customMapper<ExaminationAreaEntity>(dbColumnTomodelColumnMapper);
                var AreaList = await clConnObj.ExecuteSQLAsync<ExaminationAreaEntity>("sExamination.pArchiveParticipantAreaGet_NEW", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationobj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examinationobj.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationobj.ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationMainTypeId", SqlDbType.Int, examinationobj.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationobj.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rIsAreaExposurewise",SqlDbType.NVarChar,IsAreaExposurewise),
                        clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int,examinationobj.CriteriaGroupId.ToString()),

                    });
                AreaOrganizationList = AreaList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (AreaOrganizationList.Count > 0)
            {
                return AreaOrganizationList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Saves one chart answer. The examination parameter is filled from
        /// IshiharaChartObject.SourceId, and a null Answer is sent as null rather than as text.
        /// Returns the scalar as a long, with 0 for a null scalar or a failure.
        /// </summary>
        public async Task<long> CreateIshiharaChart(IshiharaChartMaster IshiharaChartObject, int OrgId)
        {
            long StatusCode = 0;
            string _IshiharaChartAdd = "[sExamination].[pIshiharaChartAdd]";
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_IshiharaChartAdd, CommandType.StoredProcedure,
                    new SqlParameter[] {
                     clConnObj.GetSqlParam("@rIshiharaChartId", SqlDbType.Int, IshiharaChartObject.IshiharaChartId.ToString()),
                     clConnObj.GetSqlParam("@rAnswer", SqlDbType.Int,IshiharaChartObject.Answer==null?null:IshiharaChartObject.Answer.ToString()),
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,IshiharaChartObject.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    });
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Has the same shape as GetIshiharaChartMaster against pIshiharaChartResultGet: it returns
        /// the rows for the examination, or null when there are none or the call fails.
        /// </summary>
        public async Task<List<IshiharaChartMaster>> GetIshiharaChartResult(long ExaminationId)
        {
            List<IshiharaChartMaster> IshiharaChartMasterDataList = new List<IshiharaChartMaster>();
            string _getIshiharaChartMaster = "[sExamination].[pIshiharaChartResultGet]";
            try
            {
                IshiharaChartMasterDataList = (await clConnObj.ExecuteSQLAsync<IshiharaChartMaster>(_getIshiharaChartMaster, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (IshiharaChartMasterDataList.Count > 0)
            {
                return IshiharaChartMasterDataList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Saves an examination header through pExaminationAdd and returns its scalar as a long, 0
        /// for a null scalar or a failure. Parameters go into a List so the two optional values can
        /// be chosen with if/else. Each branch still adds the parameter, so the procedure receives
        /// every parameter name on each call.
        /// </summary>
        public async Task<long> CreateExamination(Examination examinationData)
        {
            long StatusCode = 0;
            try
            {
                var parameterList = new List<SqlParameter>();
                parameterList.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationData.OrgId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationData.Id.ToString()));
                // ParentExaminationId here and CauseId below are the only values checked for null.
                // When one is null, its parameter is filled from DBNull.Value.ToString() instead
                // of the missing value.
                if (examinationData.ParentExaminationId != null)
                {
                    parameterList.Add(clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, examinationData.ParentExaminationId.ToString()));
                }

                else
                {
                    parameterList.Add(clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, System.DBNull.Value.ToString()));
                }
                parameterList.Add(clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examinationData.ParticipantSourceTypeId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, examinationData.ParticipantSourceId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.BigInt, examinationData.DepartmentId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, examinationData.SetupId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationData.MainTypeId.ToString()));
                // ExaminationDate goes through Convert.ToDateTime and is formatted year, month,
                // day, so any time of day is not sent.
                parameterList.Add(clConnObj.GetSqlParam("@rExaminationDate", SqlDbType.Date, Convert.ToDateTime(examinationData.ExaminationDate).ToString("yyyy/MM/dd")));
                parameterList.Add(clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, examinationData.DoctorEmployeeId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, examinationData.RoundNumber.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationData.StatusId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, examinationData.CreatedUserId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, examinationData.UpdatedUserId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, examinationData.StoreLocationId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, examinationData.ProcessId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, examinationData.CriteriaGroupId.ToString()));
                if (examinationData.CauseId != null)
                {
                    parameterList.Add(clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, examinationData.CauseId.ToString()));
                }
                else
                {
                    parameterList.Add(clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, System.DBNull.Value.ToString()));
                }
                parameterList.Add(clConnObj.GetSqlParam("@rEmployeeStatusId", SqlDbType.Int, examinationData.EmployeeStatusId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationData.TargetGroupId.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rDoctorFlag", SqlDbType.Int, examinationData.DoctorFlag.ToString()));
                parameterList.Add(clConnObj.GetSqlParam("@rPastHistorySelf", SqlDbType.NVarChar, examinationData.PastHistorySelf));
                parameterList.Add(clConnObj.GetSqlParam("@rDataEntryTemplateId", SqlDbType.NVarChar, examinationData.DataEntryTemplateId.ToString()));
                string returnValue = await clConnObj.ExecuteSQLScalarAsync("sExamination.pExaminationAdd", CommandType.StoredProcedure, parameterList.ToArray());
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Links an appointment to a refer source via sAppointment.pUpdateAppointmentRegistration
        /// and returns the scalar as an int. A null scalar or a failure gives 0.
        /// </summary>
        public async Task<int> UpdateAppointmentRegistration(long AppointmentId, long ReferSourceId)
        {
            int Result = 0;
            string _UpdateAppointmentRegistration = "sAppointment.pUpdateAppointmentRegistration";
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_UpdateAppointmentRegistration, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AppointmentId.ToString()),
                        clConnObj.GetSqlParam("@rReferSourceId", SqlDbType.BigInt, ReferSourceId.ToString()),
                    }));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Reads hearing questionnaire data for one source id and returns a DataSet with no tables
        /// on failure.
        /// </summary>
        public async Task<DataSet> GetHearingQuestionnaireDS(long SourceId)
        {
            DataSet HearingQuestionnaireData = new DataSet();
            string _getHearingQuestionnaire = "sExamination.pHearingQuestionnaireGet";
            try
            {
                HearingQuestionnaireData = await clConnObj.getDataSetAsync(_getHearingQuestionnaire, System.Data.CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,SourceId.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HearingQuestionnaireData;
        }
        public async Task<DataSet> GetOPDSearchList(Examination examdata, string fdate, string tdate, int pi)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = string.Empty;
            sqlCommand = "[sExamination].[pOPDListSearchGet]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examdata.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examdata.ParticipantCode),
                        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examdata.ParticipantName),
                        clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examdata.DesignationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examdata.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examdata.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examdata.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, examdata.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examdata.EmployeeStoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, pi.ToString()),

                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Saves an accident log with pAccidentLogAdd and returns its scalar as a long, 0 on
        /// failure. The two dates are turned into strings by Common.ConvertDateToString before
        /// being bound as DateTime. The incident and reporting times travel separately as NVarChar
        /// text. The two PPE flags are bound as Bit from their ToString form.
        /// </summary>
        public async Task<long> CreateAccidentLog(AccidentLog AccidentLog)
        {
            long StatusCode = 0;
            var oDB = new clConn(strConnectionString);
            string _Incidenttype = "sExamination.pAccidentLogAdd";
            try
            {
                string returnValue = await oDB.ExecuteSQLScalarAsync(_Incidenttype, CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  AccidentLog.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,  AccidentLog.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,  AccidentLog.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rIncidentTime", SqlDbType.NVarChar,  AccidentLog.IncidentTime),
                         clConnObj.GetSqlParam("@rIncidentDate", SqlDbType.DateTime,  Common.ConvertDateToString(AccidentLog.IncidentDate)),
                         clConnObj.GetSqlParam("@rReportingTime", SqlDbType.NVarChar,  AccidentLog.ReportingTime),
                         clConnObj.GetSqlParam("@rReportingDate", SqlDbType.DateTime,  Common.ConvertDateToString(AccidentLog.ReportingDate)),
                         clConnObj.GetSqlParam("@rPlaceofIncident", SqlDbType.NVarChar,  AccidentLog.PlaceofIncident),
                         clConnObj.GetSqlParam("@rIncidentRemark", SqlDbType.NVarChar,  AccidentLog.IncidentRemark),
                         clConnObj.GetSqlParam("@rNatureAndExtant", SqlDbType.NVarChar,  AccidentLog.NatureAndExtant),
                         clConnObj.GetSqlParam("@rTreatmentRemark", SqlDbType.NVarChar,  AccidentLog.TreatmentRemark),
                         clConnObj.GetSqlParam("@rTransportationToOhcId", SqlDbType.Int,  AccidentLog.TransportationToOhcId.ToString()),
                         clConnObj.GetSqlParam("@rTransportationFromOhcId", SqlDbType.Int,  AccidentLog.TransportationFromOhcId.ToString()),
                         clConnObj.GetSqlParam("@rIsPPEUsed", SqlDbType.Bit,  AccidentLog.IsPPEUsed.ToString()),
                         clConnObj.GetSqlParam("@rIsAvoidedByPPE", SqlDbType.Bit,  AccidentLog.IsAvoidedByPPE.ToString()),
                         clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int,  AccidentLog.CauseId.ToString()),
                         clConnObj.GetSqlParam("@rBodyPartIds", SqlDbType.NVarChar,  AccidentLog.BodyPartIds.ToString()),
                         clConnObj.GetSqlParam("@rBodySideId", SqlDbType.Int,  AccidentLog.BodySideId.ToString()),
                         clConnObj.GetSqlParam("@rIncidentTypeId", SqlDbType.Int,  AccidentLog.IncidentTypeId.ToString()),
                         clConnObj.GetSqlParam("@rLegalPointId", SqlDbType.Int,  AccidentLog.LegalPointId.ToString()),
                         clConnObj.GetSqlParam("@rShiftId", SqlDbType.Int,  AccidentLog.ShiftId.ToString()),
                         clConnObj.GetSqlParam("@rFurtherActionId", SqlDbType.Int,  AccidentLog.FurtherActionId.ToString()),
                         clConnObj.GetSqlParam("@rTreatmentType", SqlDbType.Int,  AccidentLog.TreatmentTypeId.ToString()),
                         clConnObj.GetSqlParam("@rActWAcc", SqlDbType.NVarChar,  AccidentLog.ActivityWAccident),
                         clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int,  AccidentLog.EmployeeCompanyid.ToString()),
                    clConnObj.GetSqlParam("@rIncidentLogFields", SqlDbType.NVarChar,  AccidentLog.IncidentLogFields)
                    });

                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Saves custom incident fields with pCustomIncidentAdd. Only the ids, the user id and the
        /// IncidentLogFields text are sent, unlike CreateAccidentLog, which also sends the full
        /// record. Returns the scalar as a long, 0 on failure.
        /// </summary>
        public async Task<long> CreateCustomIncident(AccidentLog AccidentLog)
        {
            long StatusCode = 0;
            string sqlCommand = "sExamination.pCustomIncidentAdd";
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AccidentLog.Id.ToString()),
                            clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,   AccidentLog.ExaminationId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,   AccidentLog.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,   AccidentLog.UserId.ToString()),
                            clConnObj.GetSqlParam("@rIncidentLogFields", SqlDbType.NVarChar,  AccidentLog.IncidentLogFields)
                    });
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Saves the AdditionalFields text for an examination through pAdditionalFieldAdd, using
        /// the AccidentLog type to carry it. Returns the scalar as a long, 0 on failure.
        /// </summary>
        public async Task<long> AdditionalFieldAdd(AccidentLog AdditionalField)
        {
            long StatusCode = 0;
            string _AdditionalFieldAdd = "[sExamination].[pAdditionalFieldAdd]";
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_AdditionalFieldAdd, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,   AdditionalField.Id.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,   AdditionalField.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,   AdditionalField.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,   AdditionalField.UserId.ToString()),
                    clConnObj.GetSqlParam("@rAdditionalFields", SqlDbType.NVarChar,  AdditionalField.AdditionalFields),
                    });
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<DataSet> GetOPDSearchHistoryList(Examination examdata, string fdate, string tdate, int pi)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = string.Empty;
            sqlCommand = "[sExamination].[pOPDHistoryListSearchGet]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examdata.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examdata.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examdata.ParticipantCode),
                        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examdata.ParticipantName),
                        clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examdata.DesignationId.ToString()),
                         clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examdata.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examdata.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examdata.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rFromdate", SqlDbType.NVarChar, fdate),
                        clConnObj.GetSqlParam("@rTodate", SqlDbType.NVarChar, tdate),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examdata.EmployeeStoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, pi.ToString()),
                        clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, examdata.UserId.ToString()),
                        clConnObj.GetSqlParam("@OPDNo", SqlDbType.NVarChar, examdata.ExaminationNumber),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public async Task<DataSet> BindDoctorDropdowns(int storeLocationId)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "sExamination.pDoctorDropdwnGetNg";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.Int, storeLocationId.ToString()),

                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Pages through patients with pPatientListGetNg. PatientCode is passed as text under a
        /// BigInt type, and fdate and tdate are sent as NVarChar text. An empty DataSet is returned
        /// on failure.
        /// </summary>
        public async Task<DataSet> SearchPatientList(int pageindex, Examination examdata, string fdate, string tdate)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "sExamination.pPatientListGetNg";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageindex.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.BigInt, examdata.PatientCode),
                        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examdata.PatientName),
                        clConnObj.GetSqlParam("@rDoctor", SqlDbType.BigInt, examdata.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rfdate", SqlDbType.NVarChar, fdate),
                        clConnObj.GetSqlParam("@rtdate", SqlDbType.NVarChar, tdate),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examdata.StoreLocationId.ToString()),


                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads paranchyma options from pBindParanchymaNg using the getDataSetAsync overload that
        /// takes no parameter array.
        /// </summary>
        public async Task<DataSet> BindParanchyma()
        {
            DataSet Ds = new DataSet();
            try
            {
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pBindParanchymaNg]", CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Ds;
        }

        /// <summary>
        /// Returns the scalar from pGetXRayILOcntById for an examination as an int, or 0 when the
        /// scalar is null or the call fails.
        /// </summary>
        public async Task<int> GetReadCount(long examinationId)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetXRayILOcntById]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,examinationId.ToString()),
                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }


        /// <summary>
        /// Pads the first and second parts of a slash-separated date string to two digits each.
        /// Only strings of nine characters or fewer are changed; an empty string and anything
        /// longer come back as passed in. For example, parts 7, 9 and a four-digit year, eight
        /// characters in all, become 07/09 followed by the same year.
        /// </summary>
        public string GetDate(string dateValue)
        {
            // A null dateValue passes this check and then throws on Length; this method has no
            // catch, so the exception reaches the caller.
            if (dateValue != "")
            {
                int i = dateValue.Length;
                string dt = "";
                // Fewer than three slash-separated parts make s[1] or s[2] out of range, and the
                // IndexOutOfRangeException reaches the caller. Any parts after the third are
                // dropped, so 1/2/3/4 becomes 01/02/3.
                if (i <= 9)
                {
                    string[] s = dateValue.Split('/');
                    // A one-character part gets a leading zero; a part that already has two or
                    // more characters is kept as is.
                    if (s[0].Length < 2)
                        dt = "0" + s[0];
                    else
                        dt = s[0];
                    if (s[1].Length < 2)
                    {
                        dt = dt + "/0" + s[1];
                    }
                    else
                        dt = dt + "/" + s[1];

                    dt = dt + "/" + s[2];


                }

                // dt stays empty when the length check fails, which is how longer strings keep
                // their original value.
                if (dt != "")
                {
                    dateValue = dt;
                }
            }
            return dateValue;
        }
        /// <summary>
        /// Loads summary fields for one examination from pGetDetailsById into a new Examination.
        /// The object is returned even when nothing is found, holding only default values, so
        /// callers cannot test the result for null.
        /// </summary>
        public async Task<Examination> ViewGraphHistory(long examinationId)
        {
            Examination data = new Examination();
            try
            {
                DataSet Ds = await clConnObj.getDataSetAsync("[sExamination].[pGetDetailsById]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,8, examinationId.ToString()),

                    });
                // Only the first row of the first table is read. The int.Parse and long.Parse
                // calls throw on empty or non-numeric text; the exception is logged and the partly
                // filled object is returned, keeping whatever fields were set before the failing
                // one, such as Id.
                if (Common.CheckDsIsNull(Ds))
                {
                    data.Id = examinationId;
                    data.ParticipantSourceId = long.Parse(Ds.Tables[0].Rows[0]["ParticipantSourceId"].ToString());
                    data.ParticipantSourceTypeId = int.Parse(Ds.Tables[0].Rows[0]["ParticipantSourceTypeId"].ToString());
                    data.Status = Ds.Tables[0].Rows[0]["StatusName"].ToString();
                    data.ParticipantCode = Ds.Tables[0].Rows[0]["ParticipantCode"].ToString();
                    data.ParticipantName = Ds.Tables[0].Rows[0]["ParticipantName"].ToString();
                    data.MainTypeId = int.Parse(Ds.Tables[0].Rows[0]["MainTypeId"].ToString());
                    data.MainTypeName = Ds.Tables[0].Rows[0]["MainTypeName"].ToString();
                    data.GenderId = int.Parse(Ds.Tables[0].Rows[0]["GenderId"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return data;
        }



        /// <summary>
        /// Runs pDeleteXrayILOById synchronously and reports 1 once ExecuteNonQuerySQL returns
        /// without throwing, whatever number of rows it affected. A result of 0 means an exception
        /// was logged.
        /// </summary>
        public int DeleteThis(long id)
        {
            int result = 0;
            try
            {
                clConnObj.ExecuteNonQuerySQL("[sExamination].[pDeleteXrayILOById]", new SqlParameter[]
                    {
                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                    });
                result = 1;
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return result;

        }

        /// <summary>
        /// Sends the same eight FullView fields as GetFullViewDetails to
        /// pExaminationFullViewGet_NEW, but returns the raw DataSet instead of mapped FullView
        /// objects. The DataSet is empty on failure.
        /// </summary>
        public async Task<DataSet> BindViewDetils(FullView ViewData)
        {
            string _Get_BindViewDetils = "sExamination.pExaminationFullViewGet_NEW";
            DataSet ViewList = new DataSet();
            try
            {
                ViewList = await clConnObj.getDataSetAsync(_Get_BindViewDetils, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ViewData.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ViewData.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ViewData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, ViewData.AreaId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ViewData.ParticipantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ViewData.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ViewData.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt,ViewData.Age.ToString())

                    });


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ViewList;
        }
        public async Task<DataSet> GetVisistsAll(int orgId, long examinationId, long participantSourceId, int participantSourceTypeId, int pageIndex, int flg)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pVisitListGetExaminationEntrysNg]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                     new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, participantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, participantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageIndex.ToString()),
                        clConnObj.GetSqlParam("@rflag", SqlDbType.BigInt, flg.ToString())
                       });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public void CreateGeneralTemplateExamination(long ExaminationId, int SourceTypeId, int OrgId, string str)
        {
            string _CreateGeneralTemplate = "[sExamination].[pCreateGeneralTemplateExaminationN]";
            try
            {
                clConnObj.ExecuteNonQuerySQL(_CreateGeneralTemplate, new SqlParameter[]
                  {
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str),
                     clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()),
                  });
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }


        }
        public async Task<DataSet> BindAudiometryDatas(long ExaminationId, int OrgId,int flg)
        {
            string _AudiometryDatas = "[sExamination].[pAudiometryResultsNg]";
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(_AudiometryDatas, CommandType.StoredProcedure,
                  new SqlParameter[] {
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flg.ToString())
                  });
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds;
        }
        public void SaveHistory(Examination examdata, string str, int surgery, string hrem, string srem)
        {
            string _Common = "sExamination.pSavePastHistoryDetailsN";
            try
            {
                clConnObj.ExecuteNonQuerySQL(_Common, new SqlParameter[] {
             clConnObj.GetSqlParam ("@rOrgId",SqlDbType.Int,examdata.OrgId.ToString()),
                        clConnObj.GetSqlParam ("@rExaminationId",SqlDbType.BigInt,examdata.ExaminationId.ToString()),
                        clConnObj.GetSqlParam ("@rParticipantSourceId",SqlDbType.BigInt,examdata.EmployeeId.ToString()),
                        clConnObj.GetSqlParam ("@rSourceTypeId",SqlDbType.Int,examdata.ParticipantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam ("@rXml",SqlDbType.NVarChar,str),
                        clConnObj.GetSqlParam ("@rsurgery",SqlDbType.Int,surgery.ToString()),
                        clConnObj.GetSqlParam ("@rhrem",SqlDbType.NVarChar,hrem),
                        clConnObj.GetSqlParam ("@rsrem",SqlDbType.NVarChar,srem),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Delete PastHistoryDetails By Examination Id
        /// </summary>
        public async Task DeletePastHistoryDetails(long ExaminationId,long EmpId)
        {
            // Uses the scalar call for a delete and discards what it returns. Because the call is
            // awaited inside the try, a database failure is logged instead of faulting the
            // returned Task.
            string _Common = "sExamination.pDeletePastHistoryDetailsN";
            try
            {
             
              await clConnObj.ExecuteSQLScalarAsync(_Common, CommandType.StoredProcedure,
                      new SqlParameter[] {
             clConnObj.GetSqlParam ("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
             clConnObj.GetSqlParam ("@rParticipantSourceId",SqlDbType.BigInt,EmpId.ToString()),
                        });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Loads the OPD search dropdown lists for one organization from
        /// sCommon.pLoadDropDownListForOPD.
        /// </summary>
        public async Task<DataSet> BindOPDSearchDropDowns(int orgid)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = string.Empty;
            sqlCommand = "[sCommon].[pLoadDropDownListForOPD]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),

                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Loads dropdown data from sHrm.pGetDropdownsForDependent with no parameters; an empty
        /// DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> BindDropDownsDependent()
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "sHrm.pGetDropdownsForDependent";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure);
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Reads the saved prescription lines for a disease, location and employee and maps them
        /// onto Prescription. An empty list, not null, is returned when there are no rows or the
        /// call fails.
        /// </summary>
        public async Task<List<Prescription>> GetDiseasePrescriptionList(int DiseaseId, int LocationId, long EmployeeId)
        {
            string _GetDiseasePrescriptionList = "sExamination.pDiseasePrescriptionDetailGet";
            List<Prescription> PrescriptionList = new List<Prescription>();
            try
            {
                // Column-to-property pairs for Prescription, such as StockItem with StockitemName
                // and FreqText with DrugFrequencyText. GetEmployeePrescriptionList repeats the
                // same thirteen pairs.
                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
            {
                { "StockItemId", "StockitemId" },
                 { "StockItem", "StockitemName" },
                 { "InstructionName", "DrugInstruction" },
                  { "Remark", "StockItemremark" },
                   { "IsDirectIssue", "IsAllowDirectIssue" },
                   {"Reminder","DrugReminder" },
                   { "DurgDosageQty","DrugQty" },
                   { "DrugDosageScheduleId" , "DrugScheduleId"},
                   { "DrugDosageFrequencyId" , "DrugFreqId"},
                   { "DurgQuantity" , "DrugFreqQty"},
                   { "Title" ,"DrugQtyText"},
                   { "FreqText" , "DrugFrequencyText"},
                   {"SchedText","DrugScheduleText" },
            };
                clConnObj.customMapper<Prescription>(dbColumnTomodelColumnMapper);
                PrescriptionList = (await clConnObj.ExecuteSQLAsync<Prescription>(_GetDiseasePrescriptionList, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.BigInt, DiseaseId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()),
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }
        /// <summary>
        /// Runs pNextPreviousOPDEXaminationGet with the type text and maps the first row onto
        /// Examination. It starts from a new Examination, so a failure leaves the caller an empty
        /// object, but when the procedure returns no rows FirstOrDefault replaces it with null.
        /// Callers must handle both outcomes.
        /// </summary>
        public async Task<Examination> GetOPDExaminationWiseNextPrevious(int orgId, long examinationId, string type, int SetupId, int StoreLocationId)
        {
            Examination ExaminationData = new Examination();
            try
            {
                // Five pairs are given, including StatusName with Status and the key
                // ParticiantCode with ParticipantCode. That key must match the result column name
                // exactly for the value to land.
                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()

                {
                    {"StatusName","Status" },
                    { "OrganizationDepartmentId" , "DepartmentId"},
                    {"StoreLocationName","StoreLocation" },
                    {"LocationName","Location" },
                    {"ParticiantCode","ParticipantCode" }


                };
                clConnObj.customMapper<Examination>(dbColumnTomodelColumnMapper);
                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>("[sExamination].[pNextPreviousOPDEXaminationGet]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,  examinationId.ToString()),
                            clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar,  type),
                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),

                    })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationData;
        }
        /// <summary>
        /// Reads prompt alerts for a participant and returns the first one, or null when there is
        /// none or the call fails. Only the two participant fields of the argument are used.
        /// </summary>
        public async Task<PopupAlert> GetPromptAlert(PopupAlert PopupAlertDataObject)
        {
            PopupAlert PopupAlertData = null;
            string _getPrompt = "[sExamination].[pPromptGet]";
            try
            {
                IEnumerable<PopupAlert> Result = (await clConnObj.ExecuteSQLAsync<PopupAlert>(_getPrompt, CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PopupAlertDataObject.ParticipantSourceId.ToString()),
                      clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int,  PopupAlertDataObject.ParticipantSourceTypeId.ToString()),

                }));
                PopupAlertData = Result.FirstOrDefault();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PopupAlertData;
        }
        /// <summary>
        /// Examination Previous Ordes
        /// </summary>
        /// <returns>List of Prescription</returns>
        public async Task<List<Prescription>> GetEmployeePrescriptionList(short PatientSourceTypeId, long PatientId)
        {
            // PatientSourceTypeId is a short and is bound as SmallInt. The mapping below matches
            // GetDiseasePrescriptionList's, and an empty list comes back when there are no rows or
            // the call fails.
            string _GetPrescriptionList = "sExamination.pEmployeePrescriptionDetailGet";
            List<Prescription> PrescriptionList = new List<Prescription>();
            try
            {
                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
            {
                { "StockItemId", "StockitemId" },
                 { "StockItem", "StockitemName" },
                 { "InstructionName", "DrugInstruction" },
                  { "Remark", "StockItemremark" },
                   { "IsDirectIssue", "IsAllowDirectIssue" },
                   {"Reminder","DrugReminder" },
                   { "DurgDosageQty","DrugQty" },
                   { "DrugDosageScheduleId" , "DrugScheduleId"},
                   { "DrugDosageFrequencyId" , "DrugFreqId"},
                   { "DurgQuantity" , "DrugFreqQty"},
                   { "Title" ,"DrugQtyText"},
                   { "FreqText" , "DrugFrequencyText"},
                   {"SchedText","DrugScheduleText" },
            };
                clConnObj.customMapper<Prescription>(dbColumnTomodelColumnMapper);
                PrescriptionList = (await clConnObj.ExecuteSQLAsync<Prescription>(_GetPrescriptionList, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rPatientId", SqlDbType.BigInt, PatientId.ToString()),
                       clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.SmallInt, PatientSourceTypeId.ToString())
                   })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }
        /// <summary>
        /// Saves each disease-prescription header with pDiseasePrescriptionAdd. When the header id
        /// is positive and detail rows exist, it saves the same detail list under that id through
        /// CreatePrescriptionDetaile. Only the last header's id and detail status decide the
        /// outcome: the method returns that id when both are positive, otherwise -1. An empty
        /// header list returns -1 without calling the database.
        /// </summary>
        public async Task<long> CreateDiseasePrescriptionData(List<DiseasePrescription> DiseasePrescription, List<DiseasePrescription> DiseasePrescriptionDetailList, int IsSelectable)
        {
            long Result = 0;
            long StatusHistoryDetail = 0;
            string _DiseasePrescriptionAdd = "sExamination.pDiseasePrescriptionAdd";
            try
            {
                foreach (DiseasePrescription objDiseasePrescription in DiseasePrescription)
                {
                    string returnValue = await clConnObj.ExecuteSQLScalarAsync(_DiseasePrescriptionAdd, CommandType.StoredProcedure,
                        new SqlParameter[] {
                            clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, objDiseasePrescription.DisaeseId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, objDiseasePrescription.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, objDiseasePrescription.EmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, objDiseasePrescription.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,objDiseasePrescription.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rIsSelectable",SqlDbType.Int,IsSelectable.ToString()),
                        });
                    // A null scalar converts to 0, which skips the detail insert and, when it
                    // comes from the last header, makes the method return -1.
                    Result = Convert.ToInt64(returnValue);
                    // For example, headers returning 10 then 11 with two detail rows insert four
                    // detail rows, two under each id, and return 11 when the last detail call
                    // gives a positive scalar. With no detail rows the status is set to 1, so a
                    // header alone counts as success.
                    if (Result > 0 && DiseasePrescriptionDetailList != null && DiseasePrescriptionDetailList.Count > 0)
                    {
                        StatusHistoryDetail = await CreatePrescriptionDetaile(DiseasePrescriptionDetailList, Result);
                    }
                    else
                    {
                        StatusHistoryDetail = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Resetting the status makes any exception, including one from a detail insert,
                // end in -1 even when a positive header id is already in Result.
                StatusHistoryDetail = 0;
            }
            if (Result > 0 && StatusHistoryDetail > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Adds each detail row under one prescription id. It returns the scalar of the last row
        /// only, or 0 when the list is empty or any row fails.
        /// </summary>
        public async Task<long> CreatePrescriptionDetaile(List<DiseasePrescription> DiseasePrescriptionList, long DiseasePrescriptionId)
        {
            long Result = 0;
            string _PrescriptionDetailAdd = "sExamination.pDiseasePrescriptionDetailAdd";
            try
            {
                foreach (DiseasePrescription obect in DiseasePrescriptionList)
                {
                    // Each row is bound to the same DiseasePrescriptionId. Dosage is bound as
                    // Decimal, and Remark, Instruction and Unit are bound as NVarChar text.
                    string returnValue = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDetailAdd, CommandType.StoredProcedure,
                        new SqlParameter[] {
                            clConnObj.GetSqlParam("@rDiseasePrescriptionId", SqlDbType.Int, DiseasePrescriptionId.ToString()),
                            clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int,obect.StockItemId.ToString()),
                            clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal,obect.Dosage.ToString()),
                            clConnObj.GetSqlParam("@rDuration", SqlDbType.Int,obect.Duration.ToString()),
                            clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,obect.Remark),
                            clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar,obect.Instruction),
                            clConnObj.GetSqlParam("@rDrugDosageFrequencyId", SqlDbType.Int,obect.DrugFreqId.ToString()),
                            clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.Int,obect.DrugScheduleId.ToString()),
                            clConnObj.GetSqlParam("@rUnit", SqlDbType.NVarChar,obect.Unit),
                        });
                    Result = Convert.ToInt64(returnValue);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Result = 0;
            }
            return Result;
        }
        /// <summary>
        /// Lists a participant's allergies, mapping AllergyId to Id and the Number, Unit and
        /// DurationUnitId columns onto the duration properties. An empty list is returned when
        /// there are no rows or the call fails.
        /// </summary>
        public async Task<List<Allergies>> GetAllergiesDetails(Allergies AllergyDataobject)
        {
            string sqlCommand = null;
            List<Allergies> AllergyDataList = new List<Allergies>();
            sqlCommand = "[sExamination].[pAllergyDetailGet]";
            try
            {
                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
            {
                { "AllergyId", "Id" },
                 { "Number", "Duration" },
                 { "Unit", "DurationName" },
                 { "DurationUnitId" , "DurationId"}
            };
                clConnObj.customMapper<Allergies>(dbColumnTomodelColumnMapper);
                IEnumerable<Allergies> Result = await clConnObj.ExecuteSQLAsync<Allergies>(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rParticipantId", SqlDbType.BigInt, AllergyDataobject.ParticipantId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AllergyDataobject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.BigInt, AllergyDataobject.ParticipantSourceTypeId.ToString())

                    });
                AllergyDataList = Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AllergyDataList;
        }
        /// <summary>
        /// Works like GetOPDExaminationWiseNextPrevious, but filters by employee and participant
        /// source type rather than store location and reads pNextPreviousOPDGet. It likewise
        /// returns an empty Examination on failure and null when no row comes back. Its mapping
        /// pairs the Code column with ParticipantCode.
        /// </summary>
        public async Task<Examination> GetOPDExaminationNextPrevious(int orgId, long employeeId, long examinationId, string type, int SetupId, int ParticipantSourceTypeId)
        {
            Examination ExaminationData = new Examination();
            try
            {
                var dbColumnTomodelColumnMapper = new Dictionary<string, string>()
                {
                    { "OrganizationDepartmentId" , "DepartmentId"},
                    {"StoreLocationName","StoreLocation" },
                    {"LocationName","Location" },
                     {"Code","ParticipantCode" }

                };
                clConnObj.customMapper<Examination>(dbColumnTomodelColumnMapper);
                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>("sExamination.pNextPreviousOPDGet", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,  employeeId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,  examinationId.ToString()),
                        clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar,  type),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()),
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationData;
        }
        /// <summary>
        /// Loads examination main-type dropdown data for an organization, user and store location;
        /// an empty DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> BindDropDownsExaminationN(int orgid, long UserId, int StoreLocationId)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "sExamination.pExaminationMainTypeGetN";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),

                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public async Task<DataSet> GetNextPreviousExamination(long ExaminationId, long EmployeeId, string str, int OrgId, int ParticipantSourceTypeId)
        {
            string _getNextPrevious = "[sExamination].[pNextPreviousGetN]";
            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync(_getNextPrevious, CommandType.StoredProcedure,
                      new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,  EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,  ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar,  str),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()),
                              });
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Synchronously sends caller-built text str to pSaveSaveAudiometryDetailLN for one
        /// examination and audio id. Failures are logged and not reported back.
        /// </summary>
        public void SaveAudiometryDetail(long ExaminationId, long AudioId, string str, int OrgId)
        {
            string saveaudiometryDetail = "[sExamination].[pSaveSaveAudiometryDetailLN]";
            try
            {
                clConnObj.ExecuteNonQuerySQL(saveaudiometryDetail, new SqlParameter[]
                  {
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str),
                     clConnObj.GetSqlParam("@rAudioId", SqlDbType.BigInt, AudioId.ToString()),
                  });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


        }
        /// <summary>
        /// Identical to SaveAudiometryDetail except that it calls pSaveSaveAudiometryDetailRN.
        /// </summary>
        public void SaveAudiometryDetailR(long ExaminationId, long AudioId, string str, int OrgId)
        {
            string saveaudiometryDetail = "[sExamination].[pSaveSaveAudiometryDetailRN]";
            try
            {
                clConnObj.ExecuteNonQuerySQL(saveaudiometryDetail, new SqlParameter[]
                  {
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str),
                     clConnObj.GetSqlParam("@rAudioId", SqlDbType.BigInt, AudioId.ToString()),
                  });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


        }
        /// <summary>
        /// Saves audiometry results for both sides from one Auditory object and returns the scalar
        /// as a long, 0 for a null scalar or a failure. The examination parameter is filled from
        /// obj.SourceId, and the done, rule and examination flags are bound as Bit from their
        /// ToString text.
        /// </summary>
        public async Task<long> SaveAudiometry(Auditory obj)
        {

            string _Audio = "[sExamination].[pSaveAudiometryResultsExaminationEntrys]";
            long Id = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_Audio, CommandType.StoredProcedure,
                    new SqlParameter[] {
                clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, obj.SourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, obj.SourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, obj.SideId.ToString()),
                clConnObj.GetSqlParam("@rIsByExaminationLeft", SqlDbType.Bit, obj.IsByExaminationLeft.ToString()),
                clConnObj.GetSqlParam("@rIsByRuleLeft", SqlDbType.Bit, obj.IsByRuleLeft.ToString()),
                clConnObj.GetSqlParam("@rIsDoneLeft", SqlDbType.Bit, obj.IsDoneLeft.ToString()),
                clConnObj.GetSqlParam("@rAudiometryResultRemarkLeftId", SqlDbType.Int, obj.AudiometryResultRemarkLeftId.ToString()),
                clConnObj.GetSqlParam("@rAudiomentryAcResultLeftId", SqlDbType.Int, obj.AudiomentryAcResultLeftId.ToString()),
                clConnObj.GetSqlParam("@rAudiomentryBcResultLeftId", SqlDbType.Int, obj.AudiomentryBcResultLeftId.ToString()),
                clConnObj.GetSqlParam("@rIsByExaminationRight", SqlDbType.Bit, obj.IsByExaminationRight.ToString()),
                clConnObj.GetSqlParam("@rIsByRuleRight", SqlDbType.Bit, obj.IsByRuleRight.ToString()),
                clConnObj.GetSqlParam("@rIsDoneRight", SqlDbType.Bit, obj.IsDoneRight.ToString()),
                clConnObj.GetSqlParam("@rAudiometryResultRemarkRightId", SqlDbType.Int, obj.AudiometryResultRemarkRightId.ToString()),
                clConnObj.GetSqlParam("@rAudiomentryAcResultRightId", SqlDbType.Int, obj.AudiomentryAcResultRightId.ToString()),
                clConnObj.GetSqlParam("@rAudiomentryBcResultRightId", SqlDbType.Int, obj.AudiomentryBcResultRightId.ToString()),
                clConnObj.GetSqlParam("@rIsDoneManuallyLeft", SqlDbType.Bit, obj.IsDoneManuallyLeft.ToString()),
                clConnObj.GetSqlParam("@rIsDoneManuallyRight", SqlDbType.Bit, obj.IsDoneManuallyRight.ToString()),
                clConnObj.GetSqlParam("@rLeftAcOshaResult", SqlDbType.NVarChar, obj.LeftAcOshaResult.ToString()),
                clConnObj.GetSqlParam("@rRightAcOshaResult", SqlDbType.NVarChar, obj.RightAcOshaResult.ToString()),
                clConnObj.GetSqlParam("@rLeftManualRemark", SqlDbType.NVarChar, obj.LeftManualRemark),
                clConnObj.GetSqlParam("@rRightManualRemark", SqlDbType.NVarChar, obj.RightManualRemark)                });
                Id = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Parsing the text of Id gives back the same value, so the result is the converted
            // scalar or 0.
            return Int64.Parse(Id.ToString());
        }
        /// <summary>
        /// Reads stored pulmonary results for an examination and returns an empty DataSet on
        /// failure.
        /// </summary>
        public async Task<DataSet> GetPulmonaryResults(long ExaminationId)
        {

            DataSet ds = new DataSet();
            string sqlCommand = "sExamination.pPulmonaryGet";

            try
            {
                ds = await clConnObj.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,ExaminationId.ToString()),


                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns null unless both Height and Age are positive. Otherwise it asks
        /// ExaminationDiagnosisDB for predicting rows, passing Age before Height, and wraps them in
        /// a new Pulmonary whose list is left unset when the lookup returns null. There is no try
        /// here, so exceptions from that lookup reach the caller.
        /// </summary>
        public async Task<Pulmonary> GetPulmonaryPredictingDetail(int Height, int Age, int GenderId)
        {
            Pulmonary pulmonary = null;
            if (Height > 0 && Age > 0)
            {


                // A new ExaminationDiagnosisDB is built from the same options on each call that
                // passes the height and age check.
                ExaminationDiagnosisDB EDdb = new ExaminationDiagnosisDB(strConnectionString);
                List<PulmonaryPredicting> PulmoList = null;
                PulmoList = await EDdb.GetPulmonaryPredicting(Age, Height, GenderId);
                pulmonary = new Pulmonary();
                if (PulmoList != null)
                {
                    pulmonary.PulmonaryPredictingList = PulmoList;
                }

            }
            return pulmonary;
        }
        /// <summary>
        /// Reads all stored details for one employee within an organization from
        /// sHrm.pGetEmployeeAllDetailsById; an empty DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> GetAllEmployeeDetailById(long empid, int orgid)
        {
            string sqlCommand = "[sHrm].[pGetEmployeeAllDetailsById]";
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, empid.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),



                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public async Task<DataSet> GetHearingExaminationDB(long ExaminationId, int Flag)
        {
            DataSet HearingExaminationData = new DataSet();
            string _getHearingExamination = "sExamination.pHearingExaminationGet";
            try
            {
                HearingExaminationData = await clConnObj.getDataSetAsync(_getHearingExamination, System.Data.CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rSideId",SqlDbType.Int,Flag.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return HearingExaminationData;
        }
        /// <summary>
        /// Saves one hearing examination from the given object, with SideId bound as BigInt and
        /// IsHearingAssesmentRequire as Bit. Returns the scalar as a long, 0 on failure.
        /// </summary>
        public async Task<long> CreateHearingExamination(LordeFen.Core.Business.ClinicalInformationBE.HearingExamination hearingExamination)
        {

            long StatusCode = 0;
            string _HearingExaminationAdd = "sExamination.pHearingExaminationAdd";
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_HearingExaminationAdd, CommandType.StoredProcedure,
                    new SqlParameter[] {

                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hearingExamination.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, hearingExamination.Id.ToString()),
                     clConnObj.GetSqlParam("@rSideId", SqlDbType.BigInt,hearingExamination.SideId.ToString()),
                     clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, hearingExamination.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rFingerTestId", SqlDbType.Int, hearingExamination.FingerTestId.ToString()),
                     clConnObj.GetSqlParam("@rWatchTestId", SqlDbType.Int, hearingExamination.WatchTestId.ToString()),
                     clConnObj.GetSqlParam("@rSpeechTestId", SqlDbType.Int, hearingExamination.SpeechTestId.ToString()),
                     clConnObj.GetSqlParam("@rRineTestId", SqlDbType.Int, hearingExamination.RineTestId.ToString()),
                     clConnObj.GetSqlParam("@rWeberTestId", SqlDbType.Int, hearingExamination.WeberTestId.ToString()),
                     clConnObj.GetSqlParam("@rLaterlisedToId", SqlDbType.Int, hearingExamination.LaterlisedToId.ToString()),
                     clConnObj.GetSqlParam("@rABCTestId", SqlDbType.Int, hearingExamination.ABCTestId.ToString()),
                     clConnObj.GetSqlParam("@rSchwabachTestId", SqlDbType.Int, hearingExamination.SchwabachTestId.ToString()),
                     clConnObj.GetSqlParam("@rIsHearingAssesmentRequire", SqlDbType.Bit, hearingExamination.IsHearingAssesmentRequire.ToString())
                    });
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Saves twelve numbered answer ids plus the assessment flag for one source id. Returns the
        /// scalar as a long, 0 on failure.
        /// </summary>
        public async Task<long> CreateHearingQuestionnaire(LordeFen.Core.Business.ClinicalInformationBE.HearingQuestionnaire hearingQuestionnaire)
        {

            long StatusCode = 0;
            string _HearingQuestionnaireAdd = "sExamination.pHearingQuestionnaireAdd";
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_HearingQuestionnaireAdd, CommandType.StoredProcedure,
                    new SqlParameter[] {

                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hearingQuestionnaire.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, hearingQuestionnaire.Id.ToString()),
                     clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, hearingQuestionnaire.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rAnswer1Id", SqlDbType.Int, hearingQuestionnaire.Answer1Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer2Id", SqlDbType.Int, hearingQuestionnaire.Answer2Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer3Id", SqlDbType.Int, hearingQuestionnaire.Answer3Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer4Id", SqlDbType.Int, hearingQuestionnaire.Answer4Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer5Id", SqlDbType.Int, hearingQuestionnaire.Answer5Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer6Id", SqlDbType.Int, hearingQuestionnaire.Answer6Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer7Id", SqlDbType.Int, hearingQuestionnaire.Answer7Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer8Id", SqlDbType.Int, hearingQuestionnaire.Answer8Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer9Id", SqlDbType.Int, hearingQuestionnaire.Answer9Id.ToString()),
                     clConnObj.GetSqlParam("@rAnswer10Id", SqlDbType.Int, hearingQuestionnaire.Answer10Id.ToString()),
                      clConnObj.GetSqlParam("@rAnswer11Id", SqlDbType.Int, hearingQuestionnaire.Answer11Id.ToString()),
                      clConnObj.GetSqlParam("@rAnswer12Id", SqlDbType.Int, hearingQuestionnaire.Answer12Id.ToString()),
                       clConnObj.GetSqlParam("@rIsHearingAssesmentRequire", SqlDbType.Bit, hearingQuestionnaire.IsHearingAssesmentRequire.ToString())
                    });
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Reads the examination parameter list for an organization; an empty DataSet comes back on
        /// failure.
        /// </summary>
        public async Task<DataSet> GetExaminationParameterList(int OrgId)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pGetExaminationParameterList]";
            try
            {

                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
       });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Reads the parameter detail ranges for an organization from
        /// pBindTestParameterDetailRange; an empty DataSet comes back on failure.
        /// </summary>
        public async Task<DataSet> GetExaminationParameterDetailRange(int OrgId)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pBindTestParameterDetailRange]";
            try
            {

                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Reads one X-ray reading by its id from pBindXRayILOListById; an empty DataSet comes back
        /// on failure.
        /// </summary>
        public async Task<DataSet> GetXRayDetailsById(long xid)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pBindXRayILOListById]";
            try
            {

                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                   new SqlParameter[] {
                       clConnObj.GetSqlParam("@rXRayId", SqlDbType.BigInt, xid.ToString()),

                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #region  New pagination

        /// <summary>
        /// Pages through X-ray readings for an examination with page index pi, filtering by
        /// ReadingDate and XrayDate sent as NVarChar text. A null ReadingDate makes ToString throw
        /// inside the try, so an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> BindXRayILOList(long ExaminationId, string ReadingDate, string XrayDate, int OrgId, int pi)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pBindXRayILOListNg]";
            try
            {

                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.Int, ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@rReadingDate", SqlDbType.NVarChar, ReadingDate.ToString()),
                        clConnObj.GetSqlParam("@rXrayDate", SqlDbType.NVarChar, XrayDate),
                         clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pi.ToString()),

                     });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #endregion
        /// <summary>
        /// Reads examination details by id as a raw DataSet, unlike GetExaminationDetaile, which
        /// maps one row onto Examination.
        /// </summary>
        public async Task<DataSet> GetExaminationDetails(long ExaminationId)
        {
            string _getExaminationDetails = "[sExamination].[pGetExaminationDetailsByExaminationId]";
            DataSet ds = new DataSet();
            try
            {

                ds = await clConnObj.getDataSetAsync(_getExaminationDetails, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,ExaminationId.ToString()),


                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Reads vital details for a registration id within an organization; an empty DataSet comes
        /// back on failure.
        /// </summary>
        public async Task<DataSet> GetPatientVitalDetails(long RegistrationId, int OrgId)
        {
            DataSet ds = new DataSet();
            string _getVitalDetails = "sExamination.pPatientVitalDetailsGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(_getVitalDetails, System.Data.CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rRegistrationId",SqlDbType.BigInt,RegistrationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString())
                    });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Saves one X-ray reading with every field of XRayILOObject and returns the scalar as a
        /// long, 0 on failure. ReadingDate and XrayDate are formatted as yyyy-MM-dd, so their time
        /// of day is not sent. The boolean zone, chest-wall and symbol flags are bound as Bit from
        /// their ToString text, and ReaderDoctorEmployeeId is passed as NVarChar text.
        /// </summary>
        public async Task<long> CreateXrayILO(XRayILO XRayILOObject)
        {
            long StatusCode = 0;
            string _XRayILOAdd = "sExamination.pXRayILOAdd";
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_XRayILOAdd, CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, XRayILOObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, XRayILOObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, XRayILOObject.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rReadingDate", SqlDbType.DateTime, XRayILOObject.ReadingDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rXrayDate", SqlDbType.DateTime,XRayILOObject.XrayDate.ToString("yyyy-MM-dd") ),
                        clConnObj.GetSqlParam("@rReadCount", SqlDbType.Int,XRayILOObject.ReadCount.ToString() ),
                        clConnObj.GetSqlParam("@rXrayNo", SqlDbType.Int,XRayILOObject.XrayNo.ToString() ),
                        clConnObj.GetSqlParam("@rReaderDoctorEmployeeId", SqlDbType.NVarChar, XRayILOObject.ReaderDoctorEmployeeId),
                        clConnObj.GetSqlParam("@rGrade", SqlDbType.NVarChar, XRayILOObject.Grade),
                        clConnObj.GetSqlParam("@rGradeRemark", SqlDbType.NVarChar, XRayILOObject.GradeRemark),
                        clConnObj.GetSqlParam("@rParanchymaId", SqlDbType.Int,XRayILOObject.ParanchymaId.ToString() ),
                        clConnObj.GetSqlParam("@rPleuraId", SqlDbType.Int,XRayILOObject.PleuraId.ToString() ),
                        clConnObj.GetSqlParam("@rShapeSize1", SqlDbType.NVarChar, XRayILOObject.ShapeSize1),
                        clConnObj.GetSqlParam("@rShapeSize2", SqlDbType.NVarChar, XRayILOObject.ShapeSize2),
                        clConnObj.GetSqlParam("@rProfusion1", SqlDbType.NVarChar, XRayILOObject.Profusion1),
                        clConnObj.GetSqlParam("@rProfusion2", SqlDbType.NVarChar, XRayILOObject.Profusion2),
                        clConnObj.GetSqlParam("@rIsLargeOpacities", SqlDbType.Bit,XRayILOObject.IsLargeOpacities.ToString() ),
                        clConnObj.GetSqlParam("@rLargeOpacitiesDetail", SqlDbType.NVarChar, XRayILOObject.LargeOpacitiesDetail),
                        clConnObj.GetSqlParam("@rIsZoneL1", SqlDbType.Bit,XRayILOObject.IsZoneL1.ToString() ),
                        clConnObj.GetSqlParam("@rISzoneL2", SqlDbType.Bit,XRayILOObject.ISzoneL2.ToString() ),
                        clConnObj.GetSqlParam("@rIsZoneL3", SqlDbType.Bit,XRayILOObject.IsZoneL3.ToString() ),
                        clConnObj.GetSqlParam("@rIsZoneR1", SqlDbType.Bit,XRayILOObject.IsZoneR1.ToString() ),
                        clConnObj.GetSqlParam("@rIsZoneR2", SqlDbType.Bit,XRayILOObject.IsZoneR2.ToString() ),
                        clConnObj.GetSqlParam("@rIsZoneR3", SqlDbType.Bit,XRayILOObject.IsZoneR3.ToString() ),
                        clConnObj.GetSqlParam("@rIsChestWall", SqlDbType.Bit,XRayILOObject.IsChestWall.ToString() ),
                        clConnObj.GetSqlParam("@rIsCwDiffuse", SqlDbType.Bit,XRayILOObject.IsCwDiffuse.ToString() ),
                        clConnObj.GetSqlParam("@rIsCwDiffuseFaceOnLeft", SqlDbType.Bit,XRayILOObject.IsCwDiffuseFaceOnLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIsCwDiffuseFaceOnRight", SqlDbType.Bit,XRayILOObject.IsCwDiffuseFaceOnRight.ToString() ),
                        clConnObj.GetSqlParam("@rCwDiffuseWidthLeft", SqlDbType.NVarChar, XRayILOObject.CwDiffuseWidthLeft),
                        clConnObj.GetSqlParam("@rCwDiffuseWidthRight", SqlDbType.NVarChar, XRayILOObject.CwDiffuseWidthRight),
                        clConnObj.GetSqlParam("@rCwDiffuseExtentLeft", SqlDbType.NVarChar, XRayILOObject.CwDiffuseExtentLeft),
                        clConnObj.GetSqlParam("@rCwDiffuseExtentRight", SqlDbType.NVarChar, XRayILOObject.CwDiffuseExtentRight),
                        clConnObj.GetSqlParam("@rIsCwPlaques", SqlDbType.Bit,XRayILOObject.IsCwPlaques.ToString() ),
                        clConnObj.GetSqlParam("@rIsCwPlaquesFaceOnLeft", SqlDbType.Bit,XRayILOObject.IsCwPlaquesFaceOnLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIsCwPlaquesFaceOnRight", SqlDbType.Bit,XRayILOObject.IsCwPlaquesFaceOnRight.ToString() ),
                        clConnObj.GetSqlParam("@rcwPlaquesExtentLeft", SqlDbType.NVarChar, XRayILOObject.cwPlaquesExtentLeft),
                        clConnObj.GetSqlParam("@rCwPlaquesExtentRight", SqlDbType.NVarChar, XRayILOObject.CwPlaquesExtentRight),
                        clConnObj.GetSqlParam("@rCwPlaquesWidthL", SqlDbType.NVarChar, XRayILOObject.CwPlaquesWidthL),
                        clConnObj.GetSqlParam("@rCwPlaquesWidthR", SqlDbType.NVarChar, XRayILOObject.CwPlaquesWidthR),
                        clConnObj.GetSqlParam("@rIsDiaphragm", SqlDbType.Bit,XRayILOObject.IsDiaphragm.ToString() ),
                        clConnObj.GetSqlParam("@rIsDiaphragmLeft", SqlDbType.Bit,XRayILOObject.IsDiaphragmLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIsDiaphragmRight", SqlDbType.Bit,XRayILOObject.IsDiaphragmRight.ToString() ),
                        clConnObj.GetSqlParam("@rIsCostoAngles", SqlDbType.Bit,XRayILOObject.IsCostoAngles.ToString() ),
                        clConnObj.GetSqlParam("@rIsCostoAnglesLeft", SqlDbType.Bit,XRayILOObject.IsCostoAnglesLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIscostoAnglesRight", SqlDbType.Bit,XRayILOObject.IscostoAnglesRight.ToString() ),
                        clConnObj.GetSqlParam("@rIsPc", SqlDbType.Bit,XRayILOObject.IsPc.ToString() ),
                        clConnObj.GetSqlParam("@rIsPcChestWallLeft", SqlDbType.Bit,XRayILOObject.IsPcChestWallLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIsPcChestWallRight", SqlDbType.Bit,XRayILOObject.IsPcChestWallRight.ToString() ),
                        clConnObj.GetSqlParam("@rIsPcDiaphragmRight", SqlDbType.Bit,XRayILOObject.IsPcDiaphragmRight.ToString() ),
                        clConnObj.GetSqlParam("@rIsPcDiaphragmLeft", SqlDbType.Bit,XRayILOObject.IsPcDiaphragmLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIsPcOtherRight", SqlDbType.Bit,XRayILOObject.IsPcOtherRight.ToString() ),
                        clConnObj.GetSqlParam("@rIsPcOtherLeft", SqlDbType.Bit,XRayILOObject.IsPcOtherLeft.ToString() ),
                        clConnObj.GetSqlParam("@rIsSymbolUsed", SqlDbType.Bit,XRayILOObject.IsSymbolUsed.ToString() ),
                        clConnObj.GetSqlParam("@rsuR1", SqlDbType.NVarChar, XRayILOObject.suR1),
                        clConnObj.GetSqlParam("@rsuR2", SqlDbType.NVarChar, XRayILOObject.suR2),
                        clConnObj.GetSqlParam("@rsuR3", SqlDbType.NVarChar, XRayILOObject.suR3),
                        clConnObj.GetSqlParam("@rsuR4", SqlDbType.NVarChar, XRayILOObject.suR4),
                        clConnObj.GetSqlParam("@rsuR5", SqlDbType.NVarChar, XRayILOObject.suR5),
                        clConnObj.GetSqlParam("@rsuR6", SqlDbType.NVarChar, XRayILOObject.suR6),
                        clConnObj.GetSqlParam("@rsuR7", SqlDbType.NVarChar, XRayILOObject.suR7),
                        clConnObj.GetSqlParam("@rsuR8", SqlDbType.NVarChar, XRayILOObject.suR8),
                        clConnObj.GetSqlParam("@rsuR9", SqlDbType.NVarChar, XRayILOObject.suR9),
                        clConnObj.GetSqlParam("@rsuR10", SqlDbType.NVarChar, XRayILOObject.suR10),
                        clConnObj.GetSqlParam("@rsuL1", SqlDbType.NVarChar, XRayILOObject.suL1),
                        clConnObj.GetSqlParam("@rsuL2", SqlDbType.NVarChar, XRayILOObject.suL2),
                        clConnObj.GetSqlParam("@rsuL3", SqlDbType.NVarChar, XRayILOObject.suL3),
                        clConnObj.GetSqlParam("@rsuL4", SqlDbType.NVarChar, XRayILOObject.suL4),
                        clConnObj.GetSqlParam("@rsuL5", SqlDbType.NVarChar, XRayILOObject.suL5),
                        clConnObj.GetSqlParam("@rsuL6", SqlDbType.NVarChar, XRayILOObject.suL6),
                        clConnObj.GetSqlParam("@rsuL7", SqlDbType.NVarChar, XRayILOObject.suL7),
                        clConnObj.GetSqlParam("@rsuL8", SqlDbType.NVarChar, XRayILOObject.suL8),
                        clConnObj.GetSqlParam("@rsuL9", SqlDbType.NVarChar, XRayILOObject.suL9),
                        clConnObj.GetSqlParam("@rsuL10", SqlDbType.NVarChar, XRayILOObject.suL10),
                        clConnObj.GetSqlParam("@rIsRemark", SqlDbType.Bit,XRayILOObject.IsRemark.ToString() ),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, XRayILOObject.Remark),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, XRayILOObject.StoreLocationId.ToString()),
           });
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }


        #region Quick


        /// <summary>
        /// Checks one answer against a chart with an inline T-SQL batch and returns 1 for a pass,
        /// or 0 for a fail or a failed call.
        /// </summary>
        public async Task<int> GetIshiraChartQuickResult(int answer, int chartNo)
        {
            int Result = 0;
            try
            {
                // If chartNo has a row of Type 'Number', the answer passes only when some row of
                // that chart stores the same Answer. Otherwise, including a chartNo with no rows
                // at all, it passes only when the answer is 0. For example, a Number chart storing
                // 12 gives 1 for 12 and 0 for 7, while a chart of another type gives 1 for 0 and 0
                // for 12.
                string sql = " if exists (select 1 from sExamination.tIshiharaChartMaster where  Type = 'Number' and ChartNo = @rChartNo)";
                sql += " begin if exists (select 1 from sExamination.tIshiharaChartMaster where  Answer = @rAnswer and ChartNo = @rChartNo) select 1 as Result else select 0 as Result end";
                sql += " else begin if (@rAnswer = 0) select 1 as Result else select 0 as Result end";
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, System.Data.CommandType.Text,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rAnswer", SqlDbType.Int,answer.ToString()),
                        clConnObj.GetSqlParam("@rChartNo", SqlDbType.Int,chartNo.ToString()),
                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        #endregion

        public async Task<DataSet> DesignationNameDropDown(string designationNameValue, string orgId, string locationId)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "sExamination.pDesignationNameDropDown";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                   new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, "False"),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, locationId.ToString()),
                        clConnObj.GetSqlParam("@rDesignationNameValue", SqlDbType.NVarChar, designationNameValue.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar,orgId.ToString()),

                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Takes the same parameters as GetVisistsAll, but reads the archive procedure
        /// pVisitListGetExaminationEntrysNgArchive.
        /// </summary>
        public async Task<DataSet> GetVisistsAllArchive(int orgId, long examinationId, long participantSourceId, int participantSourceTypeId, int pageIndex, int flg)
        {
            DataSet ds = new DataSet();
            var oDB = new clConn(strConnectionString);
            string sqlCommand = "[sExamination].[pVisitListGetExaminationEntrysNgArchive]";
            try
            {
                ds = await oDB.getDataSetAsync(sqlCommand, CommandType.StoredProcedure,
                     new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, participantSourceId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, participantSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageIndex.ToString()),
                        clConnObj.GetSqlParam("@rflag", SqlDbType.BigInt, flg.ToString())
                       });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Follows the same pattern as DeleteThis for pDeleteOPDById: it returns 1 when
        /// ExecuteNonQuerySQL returns without throwing and 0 after a logged exception.
        /// </summary>
        public int DeleteOPDById(long id)
        {
            int result = 0;
            try
            {
                clConnObj.ExecuteNonQuerySQL("[sExamination].[pDeleteOPDById]", new SqlParameter[]
                    {
                                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                    });
                result = 1;
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return result;

        }
    }
}
