/*
 * Reads and writes health library data in SQL Server: lookup lists of types, categories,
 * subcategories, tags and file types, their create-or-update calls, content search and upload, and
 * health document detail rows. Every database call goes through a fresh clConn built from the
 * injected connection options. Parameter values are passed as strings together with a SqlDbType.
 * Type, tag and category operations hand a procedure name to the shared CommonListGet and
 * CommonCreateOrUpdate, while subcategory operations build their own parameter set because they
 * also send a category id. Each database-calling method catches every exception, logs it with
 * Serilog and returns a default value instead of rethrowing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    /// <summary>
    /// Keeps no instance state beyond the connection options, so each result depends only on the
    /// arguments, the session profile where a method reads it, and the database.
    /// </summary>
    public class HealthLibraryDB
    {
        /// <summary>
        /// Connection options from dependency injection, handed unchanged to every clConn that
        /// clConnObj creates.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public HealthLibraryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read constructs a new clConn from the same options, and none is cached. One method
        /// call therefore creates several instances: one that runs the command and one for each
        /// GetSqlParam call that builds its parameters.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Reads Id and Title of the organisation's type rows with IsObsolete=0, using inline SQL
        /// with OrgId bound as a parameter rather than concatenated into the text.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> GetHealthLibraryTypeMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryMasterList = new List<HealthLibraryListOut>();

            try
            {
                string strSql = string.Empty;


                strSql = "Select Id ,Title from sHealth.tHealthLibraryTypeMaster where OrgId=@rOrgId and IsObsolete=0";


                // The awaited result is cast to List; any exception from the query or the cast
                // lands in the catch, so the caller gets the empty list created above both when
                // nothing matches and when the call fails.
                healthLibraryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>(strSql,
                    CommandType.Text,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId)
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryMasterList;
        }

        /// <summary>
        /// Runs the OPD category procedure for one organisation. The Bit parameter IsObsolete is
        /// sent as the text false.ToString(), which is "False", so the same fixed value goes out on
        /// every call.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> GetHealthLibraryCategoryMasterListForOPD(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {



                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>("[sHealth].[pGetHealthLibraryCategoryMasterForOPD]", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Takes the same two parameters as the OPD variant and differs only in the procedure name,
        /// so a change to the filter parameters has to be made in both methods.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> GetHealthLibraryCategoryMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {



                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>("[sHealth].[pGetHealthLibraryCategoryMaster]", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Lists subcategories under healthLibrary.CategoryId for the organisation. CategoryId is
        /// sent through ToString, so a category id of 7 goes out as "7" for the Int parameter.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> HealthLibrarySubCategoryMasterListForOPD(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {


                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>("[sHealth].[pGetHealthLibrarySubCategoryMasterForOPD]", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId),
                         clConnObj.GetSqlParam("@rHealthLibraryCategoryId", SqlDbType.Int, healthLibrary.CategoryId.ToString()),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())

                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Same three parameters as the OPD subcategory method, against the non-OPD procedure.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> HealthLibrarySubCategoryMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {


                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>("[sHealth].[pGetHealthLibrarySubCategoryMaster]", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId),
                         clConnObj.GetSqlParam("@rHealthLibraryCategoryId", SqlDbType.Int, healthLibrary.CategoryId.ToString()),
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())

                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Tag lookups take only the organisation id, with no category or obsolete filter sent from
        /// here.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> HealthLibraryTagMasterListForOPD(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {



                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>("[sHealth].[pGetHealthLibraryTagMasterForOPD]", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId)

                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Same single OrgId parameter as the OPD tag method, against the non-OPD procedure.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> HealthLibraryTagMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {



                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>("[sHealth].[pGetHealthLibraryTagMaster]", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId)

                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Takes no argument, so the file type rows are not filtered by organisation and only
        /// IsObsolete=0 decides which rows come back.
        /// </summary>
        public async Task<List<HealthLibraryListOut>> HealthLibraryFileTypeMasterList()
        {
            List<HealthLibraryListOut> healthLibraryCategoryMasterList = new List<HealthLibraryListOut>();

            try
            {
                string strSql = string.Empty;
                strSql = @"Select Id,Title  from [sHealth].[tHealthLibraryFileTypeMaster] where  IsObsolete=0";
                healthLibraryCategoryMasterList = (List<HealthLibraryListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryListOut>(strSql,
                    CommandType.Text
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return healthLibraryCategoryMasterList;
        }

        /// <summary>
        /// Builds a fixed list in memory with no database call and no try block. Its ids 1, 3, 4,
        /// 5, 6 and 7 line up with the branches of the same numbers in GetType.
        /// </summary>
        public List<HealthLibraryListOut> GetFileTypeList()
        {
            List<HealthLibraryListOut> healthLibraryMasterList = new List<HealthLibraryListOut>
            {
                new HealthLibraryListOut { Id = 1, Title = "IMAGE" },
                new HealthLibraryListOut { Id = 3, Title = "AUDIO" },
                new HealthLibraryListOut { Id = 4, Title = "PDF" },
                new HealthLibraryListOut { Id = 5, Title = "EXCEL" },
                new HealthLibraryListOut { Id = 6, Title = "DOC" },
                new HealthLibraryListOut { Id = 7, Title = "URL" }
            };


            return healthLibraryMasterList;
        }

        /// <summary>
        /// Delegates to CommonListGet with the type procedure. CommonListGet already catches and
        /// logs, so this outer catch only sees exceptions raised outside that call.
        /// </summary>
        public async Task<List<HealthLibraryMaster>> GetTypeMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            try
            {
                 healthLibraryMasterList = await this.CommonListGet(healthLibrary, "sHealth.pHealthLibraryTypeMasterGet");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryMasterList;
        }


        /// <summary>
        /// Same delegation as GetTypeMasterList, but against the OPD type procedure.
        /// </summary>
        public async Task<List<HealthLibraryMaster>> GetTypeMasterListForOPD(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            try
            {
                healthLibraryMasterList = await this.CommonListGet(healthLibrary, "[sHealth].[pHealthLibraryTypeMasterGetForOPD]");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryMasterList;
        }



        /// <summary>
        /// Tag list through the shared six-parameter read.
        /// </summary>
        public async Task<List<HealthLibraryMaster>> GetTagMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            try
            {
                healthLibraryMasterList = await this.CommonListGet(healthLibrary, "sHealth.pHealthLibraryTagMasterGet");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryMasterList;
        }

        /// <summary>
        /// Category list through the shared six-parameter read.
        /// </summary>
        public async Task<List<HealthLibraryMaster>> GetCategoryMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            try
            {
                healthLibraryMasterList = await this.CommonListGet(healthLibrary, "sHealth.pHealthLibraryCategoryMasterGet");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryMasterList;
        }




        /// <summary>
        /// Does not use CommonListGet because it also sends HealthLibraryCategoryId. OrgId comes
        /// from SecuritySession.UserProfile rather than the argument, so healthLibrary.OrgId is
        /// ignored here. Any exception from reading the session is caught and yields the empty
        /// list.
        /// </summary>
        public async Task<List<HealthLibraryMaster>> GetSubCategoryMasterList(HealthLibraryMaster healthLibrary)
        {
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();

            try
            {

                // Null Code or Title become empty strings, and IsObsolete goes out as "True" or
                // "False", matching the shared read so the procedure sees the same value shapes.
                healthLibraryMasterList = (List<HealthLibraryMaster>)await clConnObj.ExecuteSQLAsync<HealthLibraryMaster>("sHealth.pHealthLibrarySubCategoryMasterGet", CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rHealthLibraryCategoryId", SqlDbType.Int, healthLibrary.HealthLibraryCategoryId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, healthLibrary.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, healthLibrary.Code??""),
                          clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, healthLibrary.Title??""),
                          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, healthLibrary.IsObsolete.ToString()),
                          clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,healthLibrary.CreatedUserId.ToString())

                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryMasterList;
        }






        /// <summary>
        /// Returns whatever CommonCreateOrUpdate returns, which is 0 when that call fails.
        /// </summary>
        public async Task<int> TypeMasterCreateOrUpdate(HealthLibraryMaster healthLibrary)
        {
            int Result = 0;

            try
            {
                Result = await this.CommonCreateOrUpdate(healthLibrary, "sHealth.pHealthLibraryTypeMasterAddUpdate");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return Result;
        }

        /// <summary>
        /// Tag upsert through the shared six-parameter procedure call.
        /// </summary>
        public async Task<int> TagMasterCreateOrUpdate(HealthLibraryMaster healthLibrary)
        {
            int Result = 0;

            try
            {
                Result = await this.CommonCreateOrUpdate(healthLibrary, "sHealth.pHealthLibraryTagMasterAddUpdate");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return Result;
        }

        /// <summary>
        /// Category upsert through the shared six-parameter procedure call.
        /// </summary>
        public async Task<int> CategoryMasterCreateOrUpdate(HealthLibraryMaster healthLibrary)
        {
            int Result = 0;

            try
            {
                Result = await this.CommonCreateOrUpdate(healthLibrary, "sHealth.pHealthLibraryCategoryMasterAddUpdate");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return Result;
        }

        /// <summary>
        /// Has its own parameter list because it adds HealthLibraryCategoryId. Unlike
        /// GetSubCategoryMasterList, it takes OrgId from the argument rather than the session.
        /// </summary>
        public async Task<int> SubCategoryMasterCreateOrUpdate(HealthLibraryMaster healthLibrary)
        {
            int Result = 0;

            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync("sHealth.pHealthLibrarySubCategoryMasterAddUpdate",
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, healthLibrary.Id.ToString()),
                        clConnObj.GetSqlParam("@rHealthLibraryCategoryId", SqlDbType.Int, healthLibrary.HealthLibraryCategoryId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, healthLibrary.Code??""),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, healthLibrary.Title??""),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, healthLibrary.IsObsolete.ToString()),
                      clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,healthLibrary.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId.ToString())
                    });
                // The scalar text is converted with Convert.ToInt32: "15" gives 15, a null string
                // gives 0, and non-numeric text throws FormatException, which is caught and leaves
                // Result at 0.
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Shared upsert for any procedure that takes Id, OrgId, Code, Title, IsObsolete and
        /// CreatedUserId. Each procedure passed in must declare all six names, or SQL Server
        /// rejects the call and the method returns 0. The first column of the first row comes back
        /// as text and is converted to int the same way as in the subcategory upsert.
        /// </summary>
        public async Task<int> CommonCreateOrUpdate(HealthLibraryMaster healthLibrary, string SPName)
        {
            int Result = 0;

            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync(SPName,
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, healthLibrary.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, healthLibrary.Code??""),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, healthLibrary.Title??""),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, healthLibrary.IsObsolete.ToString()),
                      clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,healthLibrary.CreatedUserId.ToString())
                    });
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Shared list read that sends the same six parameters as CommonCreateOrUpdate, so a
        /// procedure used here must declare the same names. A null Code or Title is sent as an
        /// empty string.
        /// </summary>
        public async Task<List<HealthLibraryMaster>> CommonListGet(HealthLibraryMaster healthLibrary, string SPName)
        {
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();

            try
            {
                healthLibraryMasterList = (List<HealthLibraryMaster>)await clConnObj.ExecuteSQLAsync<HealthLibraryMaster>(SPName, CommandType.StoredProcedure, new SqlParameter[] {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, healthLibrary.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, healthLibrary.Code??""),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, healthLibrary.Title??""),
                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, healthLibrary.IsObsolete.ToString()),
                      clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,healthLibrary.CreatedUserId.ToString())

                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryMasterList;
        }


        /// <summary>
        /// Content search. The comma-separated FileTypeIds are first expanded into file extensions
        /// by GetType, then all filters are sent to the content procedure. For example, FileTypeIds
        /// "1,4" is sent as "jpg,png,jpeg,pdf,". The status message stored on commonDataOutObj in
        /// the catch is not part of the return value, so callers only see the empty list.
        /// </summary>
        public async Task<List<HealthLibraryContentListOut>> GetContentList(HealthLibraryMaster healthLibrary)
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryContentListOut> healthLibraryMasterList = new List<HealthLibraryContentListOut>();
            string Filetype = "";
            try
            {
               // If FileTypeIds is null, the Split inside GetType throws here, inside the try. The
               // exception is logged and the empty list is returned without querying.
               Filetype = GetType(healthLibrary.FileTypeIds);


                // TagIds, TypeIds and SubCategoryId are passed through as text, and a null
                // RelatedVideoIds is replaced by an empty string before ToString.
                healthLibraryMasterList = (List<HealthLibraryContentListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryContentListOut>("sHealth.pHelathLibraryContentGet",
                        CommandType.StoredProcedure,
                        new SqlParameter[] {
                            clConnObj.GetSqlParam("@rTagIds", SqlDbType.NVarChar, healthLibrary.TagIds.ToString()),
                            clConnObj.GetSqlParam("@rTypeIds", SqlDbType.NVarChar, healthLibrary.TypeIds),
                              clConnObj.GetSqlParam("@rFileTypeIds", SqlDbType.NVarChar, Filetype??""),
                            clConnObj.GetSqlParam("@rSubCategoryIds", SqlDbType.NVarChar, healthLibrary.SubCategoryId.ToString()),
                               clConnObj.GetSqlParam("@rCategoryId", SqlDbType.BigInt, healthLibrary.CategoryId.ToString()),
                              clConnObj.GetSqlParam("@rRelatedViedoIds", SqlDbType.BigInt,(healthLibrary.RelatedVideoIds??"").ToString()),
                              clConnObj.GetSqlParam("@rFileStoredTypeId", SqlDbType.Int,healthLibrary.FileStoredTypeId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,healthLibrary.OrgId.ToString())
                        }
                    );

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusMessage = ex.Message;

            }
            return healthLibraryMasterList;
        }
        /// <summary>
        /// Takes the same arguments and runs the same GetType expansion as GetContentList, but
        /// calls the OPD content procedure. Parameter changes need to be mirrored in both methods.
        /// </summary>
        public async Task<List<HealthLibraryContentListOut>> GetContentListForOPD(HealthLibraryMaster healthLibrary)
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryContentListOut> healthLibraryMasterList = new List<HealthLibraryContentListOut>();
            string Filetype = "";
            try
            {
               Filetype = GetType(healthLibrary.FileTypeIds);


                healthLibraryMasterList = (List<HealthLibraryContentListOut>)await clConnObj.ExecuteSQLAsync<HealthLibraryContentListOut>("[sHealth].[pHelathLibraryContentGetForOPD]",
                        CommandType.StoredProcedure,
                        new SqlParameter[] {
                            clConnObj.GetSqlParam("@rTagIds", SqlDbType.NVarChar, healthLibrary.TagIds.ToString()),
                            clConnObj.GetSqlParam("@rTypeIds", SqlDbType.NVarChar, healthLibrary.TypeIds),
                              clConnObj.GetSqlParam("@rFileTypeIds", SqlDbType.NVarChar, Filetype??""),
                            clConnObj.GetSqlParam("@rSubCategoryIds", SqlDbType.NVarChar, healthLibrary.SubCategoryId.ToString()),
                               clConnObj.GetSqlParam("@rCategoryId", SqlDbType.BigInt, healthLibrary.CategoryId.ToString()),
                              clConnObj.GetSqlParam("@rRelatedViedoIds", SqlDbType.BigInt,(healthLibrary.RelatedVideoIds??"").ToString()),
                              clConnObj.GetSqlParam("@rFileStoredTypeId", SqlDbType.Int,healthLibrary.FileStoredTypeId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,healthLibrary.OrgId.ToString())
                        }
                    );

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                commonDataOutObj.StatusMessage = ex.Message;

            }
            return healthLibraryMasterList;
        }

        /// <summary>
        /// Content listing whose organisation comes from the session rather than the argument.
        /// FileTypeId is sent as a single value, without the extension expansion that GetType
        /// applies in the search methods.
        /// </summary>
        public async Task<List<HealthLibraryContentMaster>> GetHealthLibraryContentList(HealthLibraryContentMaster healthLibrary)
        {
            List<HealthLibraryContentMaster> healthLibraryContentList = new List<HealthLibraryContentMaster>();
            try
            {
                healthLibraryContentList = (List<HealthLibraryContentMaster>)await clConnObj.ExecuteSQLAsync<HealthLibraryContentMaster>(
                       "sHealth.pGetHelathLibraryContent",
                       CommandType.StoredProcedure,
                       new SqlParameter[] {
                         clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, healthLibrary.Title??""),
                        clConnObj.GetSqlParam("@rCategoryId", SqlDbType.BigInt, healthLibrary.CategoryId.ToString()),
                        clConnObj.GetSqlParam("@rSubcategoryId", SqlDbType.BigInt, healthLibrary.SubCategoryId.ToString()),
                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.BigInt, healthLibrary.TypeId.ToString()),
                              clConnObj.GetSqlParam("@rFileTypeIds", SqlDbType.NVarChar, healthLibrary.FileTypeId.ToString()),
                              clConnObj.GetSqlParam("@rFileStoreTypeId", SqlDbType.NVarChar, healthLibrary.FileStoredTypeId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                       }
                   );

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryContentList;
        }
        /// <summary>
        /// Inserts or updates one content record through a procedure that returns a scalar. The
        /// result is converted to int as in the other upserts, so 0 also signals a failure that was
        /// caught and logged.
        /// </summary>
        public async Task<int> UploadHealthLibraryContent(HealthLibraryContentuploadMaster healthLibrary)
        {
            int Result = 0;

            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync("sHealth.pHealthLibraryContentAddUpdate",
                     CommandType.StoredProcedure,
                     new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, healthLibrary.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, healthLibrary.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSubCategoryId", SqlDbType.BigInt, healthLibrary.SubCategoryId.ToString()),
                        clConnObj.GetSqlParam("@rDocumentName", SqlDbType.NVarChar, healthLibrary.DocumentName),
                       clConnObj.GetSqlParam("@rDocumentURL", SqlDbType.NVarChar, healthLibrary.DocumentURL),
                        clConnObj.GetSqlParam("@rFileExtention", SqlDbType.NVarChar, healthLibrary.FileExtention),
                      clConnObj.GetSqlParam("@rFileTypeId", SqlDbType.Int, healthLibrary.FileTypeId.ToString()),
                      clConnObj.GetSqlParam("@rTagsid", SqlDbType.NVarChar, healthLibrary.Tagsid.ToString()),
                      clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, healthLibrary.TypeId.ToString()),
                      clConnObj.GetSqlParam("@rFileSize", SqlDbType.Decimal, healthLibrary.FileSize.ToString() ?? "0"),
                      clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, healthLibrary.Title??""),
                      clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, healthLibrary.Description??""),
                       clConnObj.GetSqlParam("@rFileStoredTypeId", SqlDbType.Int, healthLibrary.FileStoredTypeId.ToString()),
                      clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,healthLibrary.CreatedUserId.ToString())
                     });
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Fetches content by id and returns only the first row. When the procedure returns
        /// nothing, or the call fails, the caller gets a newly constructed, empty object, so the
        /// two cases look the same.
        /// </summary>
        public async Task<HealthLibraryContentuploadMaster> GetHealthLibraryContent(int Id)
        {
            List<HealthLibraryContentuploadMaster> healthLibraryContentMasterList = new List<HealthLibraryContentuploadMaster>();
            HealthLibraryContentuploadMaster healthLibraryContentMaster = new HealthLibraryContentuploadMaster();
            try
            {

                healthLibraryContentMasterList = (List<HealthLibraryContentuploadMaster>)await clConnObj.ExecuteSQLAsync<HealthLibraryContentuploadMaster>("sHealth.GetHealthLibraryContent",
                    CommandType.StoredProcedure,
                       new SqlParameter[] {
                         clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),

                       });

                // Any rows after the first are ignored.
                if (healthLibraryContentMasterList.Count > 0)
                {
                    healthLibraryContentMaster = healthLibraryContentMasterList[0];
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return healthLibraryContentMaster;
        }


        /// <summary>
        /// Turns a comma-separated list of file type ids into a comma-separated list of extensions.
        /// Unknown ids add nothing. A null TypeList throws from Split, and this method does not
        /// catch it.
        /// </summary>
        public string GetType(string TypeList)
        {


            // Splits on commas only and compares tokens exactly, so "1, 4" yields the token " 4",
            // which matches no branch, and an empty string yields a single empty token and returns
            // "".
            string[] numbers = TypeList.Split(',');
            string value = "";
          

            // These extension sets are what each id expands to; editing an array changes the
            // filter text sent by both content search methods.
            string[] imageTypes = new string[] { "jpg", "png", "jpeg" };
            string[] videoTypes = new string[] { "avi", "mkv", "mp4", "3gp", "mpeg" };
            string[] audioTypes = new string[] { "mp3" };
            string[] excelTypes = new string[] { "xls", "xlsx" };

            // Branches are checked in a fixed order and test membership, so output order does not
            // follow input order and repeated ids are added once. For example, "4,1,1" gives
            // "jpg,png,jpeg,pdf,".
            if (numbers.Contains("1")) // "image"
            {
                value = value + string.Join(",", imageTypes) + ",";
            }

            if (numbers.Contains("2")) // "video"
            {
                value = value + string.Join(",", videoTypes) + ",";
            }

            if (numbers.Contains("3")) // "Audio"
            {
                value = value + string.Join(",", audioTypes) + ",";

            }
            if (numbers.Contains("4")) // "PDF"
            {
                value = value + "pdf,";

            }

            if (numbers.Contains("5")) // "Excel"
            {
                value = value + string.Join(",", excelTypes) + ",";
            }
            if (numbers.Contains("6")) // "Word doc"
            {
                value = value + "doc,docx,";
            }
            if (numbers.Contains("7")) // "Url"
            {
                value = value + "url,";
            }


            // Every matched branch appends a trailing comma, so a non-empty result always ends
            // with ",", and the result is "" when no id matched.
            return value; 
        }

        #region HealthDocumentNew

        /// <summary>
        /// Saves one file detail row against a health document. The creating user comes from the
        /// session profile, and IsObsolete is always sent as "False". On success the procedure's
        /// scalar is returned as int; on any exception the method returns -1 instead of 0.
        /// </summary>
        public async Task<int> HealthDocumentDetailsSave(string fileName, int healthDocumentId, int configurationTypeId, string fileExtension)
        {
            try
            {
                string result = await this.clConnObj.ExecuteSQLScalarAsync("[sHealth].[pHealthDocumentDetailsSave]",
                                                                        CommandType.StoredProcedure,
                                                                        new SqlParameter[]
                                                                        {
                                                                               clConnObj.GetSqlParam("@rHealthDocumentId", SqlDbType.Int, healthDocumentId.ToString()),
                                                                               clConnObj.GetSqlParam("@rFileName", SqlDbType.VarChar, fileName),
                                                                               clConnObj.GetSqlParam("@rFileExtension", SqlDbType.VarChar, fileExtension),
                                                                               clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, configurationTypeId.ToString()),
                                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                                                                        });

                return Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Convert.ToInt32(-1);
            }
        }

        /// <summary>
        /// Reads the upload configuration and the current user's Read and Update permissions for
        /// document upload. These are passed with the session organisation to the detail procedure,
        /// whose first scalar value is returned as a string. It returns null on any exception.
        /// </summary>
        public async Task<string> GetHealthDocuments(int healthDocumentId)
        {
            try
            {

                string configVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // The Update permission is what is sent as the delete permission flag to the
                // procedure.
                bool canRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.HealthDocumentUpload,PermissionType.Read);
                bool canDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.HealthDocumentUpload,PermissionType.Update);
                string configurationValue;
                // Maps the configuration text to a code using exact, case-sensitive string
                // comparison: "Local Drive" gives "1", "Different Drive" gives "2", and any other
                // value, including an empty string, gives "3".
                if (configVal == "Local Drive")
                {
                    configurationValue = "1";
                }
                else if (configVal == "Different Drive")
                {
                    configurationValue = "2";
                }
                else
                {
                    configurationValue = "3";
                }
                return await this.clConnObj.ExecuteSQLScalarAsync("[sHealth].[pHealthDocumentsDetailGet]",
                                                                    CommandType.StoredProcedure,
                                                                    new SqlParameter[]
                                                                    {
                                                                                    clConnObj.GetSqlParam("@rHealthDocumentId", SqlDbType.Int, healthDocumentId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rReadPermission", SqlDbType.Bit, canRead.ToString()),
                                                                                    clConnObj.GetSqlParam("@rDeletePermission", SqlDbType.Bit, canDelete.ToString()),
                                                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                                    clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, configurationValue.ToString())
                                                                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<int> DeleteHealthDocument(int docId)
        {
            try
            {
                // The batch deletes by id and then selects 1, so the scalar is 1 whether or not a
                // row matched. Only an exception produces the -1 returned from the catch.
                string strSql = "Delete from sHealth.tHealthDocumentDetails where Id = @rId select 1";

                return Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSql,
                                                                        CommandType.Text,
                                                                        new SqlParameter[] {
                                                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, docId.ToString())
                                                                        }));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return -1;
            }
        }

        #endregion HealthDocumentNew
    }
}
