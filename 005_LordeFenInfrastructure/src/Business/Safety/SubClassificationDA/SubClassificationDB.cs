/*
 * Reads and writes sub-classification records and their recommendations through stored procedures,
 * and reads a classification drop-down list through a parameterised query. Every database call
 * goes through a clConn built on demand from the injected connection options. Writes turn the
 * procedure's scalar result into a status code and a user-facing message, and then evict an
 * organisation-scoped cache entry. The drop-down is cached per organisation and obsolete flag.
 * Some reads log and rethrow errors, while others log them and return a default value.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.SubClassificationBE;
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
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Safety.SubClassificationDA
{
    public class SubClassificationDB
    {
        /// <summary>
        /// Connection options from dependency injection, kept so that each clConn and
        /// CommonUtilityDB instance can be built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public SubClassificationDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Creates a new clConn on every read. Each GetSqlParam and execute call in a method
        /// therefore gets its own instance, and no connection object is held between calls.
        /// </summary>
        private clConn ClConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Returns the organisation's classifications as Value/Text rows ordered by Title, filtered
        /// on the obsolete flag. The result is cached per organisation and flag.
        /// </summary>
        public async Task<DataSet> GetClassificationmasterDropDownList(bool IsObsolete)
        {
            DataSet _dataset = new DataSet();
            var cache = new CachingService();
            // Id and Title are aliased to Value and Text. Both filters are bound as parameters, so
            // user input never becomes part of the SQL text.
            string queryString = "select Id as Value,Title as Text from [sSafety].[tHiraClassificationsMaster] WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

            try
            {
                // The cache key joins the session OrgId, a fixed name and an optional suffix. For
                // example, OrgId 5 with IsObsolete true gives
                // "5_GetClassificationmasterDropDownList_Obsolete", so obsolete and active lists
                // are stored apart.
                _dataset = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_GetClassificationmasterDropDownList" + (IsObsolete ? "_Obsolete" : ""), async () =>
                {
                    return await ClConnObj.getDataSetAsync(queryString, CommandType.Text,
                            new SqlParameter[]
                        {
                            ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                            ClConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                            ClConnObj.GetSqlParam("@rIsShow",SqlDbType.Bit,1)
                        });
                });
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the empty DataSet created at the start is
                // returned, so callers get no rows instead of an exception.
                Log.Error(ex, ex.Message);
            }

            return _dataset;

        }

        /// <summary>
        /// Saves one sub-classification through a single add-or-update procedure and returns the
        /// procedure's code together with a message picked from it.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateSubClassificationMaster(SubClassificationMaster SubClassificationMaster)
        {
            int statusCode = 0;

            var cache = new CachingService();
            string Message;
            try
            {

                // The procedure's scalar result comes back as a string and is converted to an int
                // below.
                string returnValue = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pSubClassificationsMasterAddUpdate]", CommandType.StoredProcedure,
                     new SqlParameter[]{

                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int,SubClassificationMaster.Id.ToString()),
                        ClConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,SubClassificationMaster.Code),
                        ClConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,SubClassificationMaster.Title),
                        ClConnObj.GetSqlParam("@rClassificationId",SqlDbType.VarChar,SubClassificationMaster.ClassificationId),
                        ClConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,SubClassificationMaster.IsObsolete.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SubClassificationMaster.OrgId.ToString()),
                        ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,SubClassificationMaster.CreatedUserId.ToString()),

                });

                // A null result converts to 0, which falls through to "Error in Saving". A
                // non-numeric result throws, and that is reported through the catch block instead.
                statusCode = Convert.ToInt32(returnValue);
                // Positive values mean success. -101, -102 and -103 pick specific messages, and
                // anything else, including 0 and other negatives, is a generic save error. For
                // example, a return of -102 yields (-102, "Code already exist").
                if (statusCode > 0)
                {
                    Message = "Success";

                }
                else if (statusCode == -101)
                {
                    Message = "No record found!!!";

                }
                else if (statusCode == -102)
                {
                    Message = "Code already exist";

                }
                else if (statusCode == -103)
                {
                    Message = "Name already exist";

                }
                else
                {

                    Message = "Error in Saving";

                }

                // The cached sub-classification list for the session's organisation is evicted
                // after any completed call, even a rejected one. This step is skipped when an
                // exception occurs.
                cache.Remove(SecuritySession.UserProfile.OrgId + "_GetHiraSubClassificationList");
            }
            catch (Exception ex)
            {
                // statusCode stays 0 here unless the conversion succeeded before a later step
                // failed.
                Message = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }

            return new Tuple<int, string>(statusCode, Message);
        }

        /// <summary>
        /// Deletes one sub-classification for the given organisation and maps the result the same
        /// way as the save: positive means success, -101 means not found, and anything else is a
        /// delete error.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteSubClassificationMaster(int Id, int OrgId)
        {
            int statusCode = 0;

            var cache = new CachingService();
            string Message;
            try
            {
                string returnValue = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pSubClassificationMasterDelete]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId)
                    });

                statusCode = Convert.ToInt32(returnValue);
                if (statusCode > 0)
                {
                    Message = "Success";

                }
                else if (statusCode == -101)
                {
                    Message = "No record found!!!";

                }
                else
                {

                    Message = "Error in Deleting";

                }

                // The eviction key is built from the session's OrgId, not from the OrgId argument
                // passed to the procedure.
                cache.Remove(SecuritySession.UserProfile.OrgId + "_GetHiraSubClassificationList");

            }
            catch (Exception ex)
            {
                Message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }

            return new Tuple<int, string>(statusCode, Message);
        }

        /// <summary>
        /// Loads one sub-classification from the first row of the first result table, and its
        /// recommendations from every row of the second table.
        /// </summary>
        public async Task<SubClassificationMaster> GetSubClassificationMaster(int Id, int OrgId)
        {
            SubClassificationMaster SubClassificationMaster = new SubClassificationMaster();
            try
            {
                var _dataset = await ClConnObj.getDataSetAsync("[sSafety].[pSubClassificationMasterGet]", CommandType.StoredProcedure,
                                    new SqlParameter[]
                                    {
                                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int,Id),
                                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId)
                                    });

                // If nothing comes back, the new empty object created above is returned unchanged.
                if (_dataset != null && _dataset.Tables.Count > 0)
                {
                    SubClassificationMaster.Id = Convert.ToInt32(_dataset.Tables[0].Rows[0]["Id"]);
                    SubClassificationMaster.Code = Convert.ToString(_dataset.Tables[0].Rows[0]["Code"]);
                    SubClassificationMaster.Title = Convert.ToString(_dataset.Tables[0].Rows[0]["Title"]);
                    SubClassificationMaster.ClassificationId = Convert.ToInt32(_dataset.Tables[0].Rows[0]["ClassificationId"]);
                    SubClassificationMaster.Classification = Convert.ToString(_dataset.Tables[0].Rows[0]["Classification"]);
                    SubClassificationMaster.IsObsolete = Convert.ToBoolean(_dataset.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId is narrowed with Convert.ToInt16, so a value outside the short range
                    // throws and goes to the catch block.
                    SubClassificationMaster.OrgId = Convert.ToInt16(_dataset.Tables[0].Rows[0]["OrgId"]);
                    List<Recommendation> Recommendation = new List<Recommendation>();
                    // Each recommendation row is mapped by taking Id and the Title column into
                    // Recommendations.
                    foreach (DataRow dr in _dataset.Tables[1].Rows)
                    {
                        Recommendation recommendation = new Recommendation();
                        recommendation.Id = Convert.ToInt32(dr["Id"]);
                        recommendation.Recommendations = Convert.ToString(dr["Title"]);
                        Recommendation.Add(recommendation);
                    }
                    SubClassificationMaster.Recommendation = Recommendation;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                // Rethrowing keeps the original stack trace after logging, so callers see the
                // failure.
                throw;
            }
            return SubClassificationMaster;
        }

        /// <summary>
        /// Runs the list procedure with the filter values taken from the passed object, and maps
        /// each result row to a SubClassificationMaster.
        /// </summary>
        public async Task<List<SubClassificationMaster>> GetSubClassificationMasterList(SubClassificationMaster SubClassificationMaster)
        {
            List<SubClassificationMaster> SubClassificationMasterList = new List<SubClassificationMaster>();
            try
            {
                SubClassificationMasterList = (await ClConnObj.ExecuteSQLAsync<SubClassificationMaster>("[sSafety].[pSubClassificationMasterGetList]", CommandType.StoredProcedure,
                    new SqlParameter[]{
                            ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, SubClassificationMaster.Code),
                            ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, SubClassificationMaster.Title),
                            ClConnObj.GetSqlParam("@rClassificationId", SqlDbType.NVarChar, SubClassificationMaster.ClassificationId),
                            ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SubClassificationMaster.OrgId)

                })).ToList();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return SubClassificationMasterList;

        }

        /// <summary>
        /// Asks the shared referential-integrity check whether this sub-classification row is used
        /// elsewhere, identified by table enum, organisation and row Id.
        /// </summary>
        public async Task<bool> IsReffered(SubClassificationMaster SubClassificationMaster)
        {
            var commonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtility = new()
            {
                TableEnumValue = TableEnum.thiraSubClassification,
                IsScreenNameReturn = true,
                OrgId = SubClassificationMaster.OrgId,
                TableRowId = Convert.ToInt32(SubClassificationMaster.Id)
            };
            return await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
        }

        /// <summary>
        /// Sends a whole batch of recommendations to one procedure as a single XML string, and
        /// returns the procedure's scalar result as an int.
        /// </summary>
        public async Task<int> CreateorUpdateRecommendations(List<Recommendation> Recommendations)
        {
            int ReturnValue = 0;
            // Despite the variable name, this holds a stored procedure name that is passed as the
            // command text.
            string tableTypeName = "sSafety.pSubClassificationsRecommendationAddUpdate";
            try
            {
                // Builds one CheckPoint element per item inside a CheckPoints root. An empty list
                // produces just "<CheckPoints></CheckPoints>".
                StringBuilder strXML = new StringBuilder();
                strXML.Append("<CheckPoints>");
                foreach (var item in Recommendations)
                {
                    strXML.Append("<CheckPoint Id = '" + item.Id.ToString() + "'");
                    strXML.Append(" SubClassificationId = '" + item.SubClassificationId.ToString() + "'");
                    // Only the free-text field goes through clQuote. Its escaping keeps quotes and
                    // angle brackets from breaking the single-quoted attribute.
                    strXML.Append(" Recommendations = '" + SubClassificationDB.clQuote(item.Recommendations) + "'");
                    strXML.Append(" />");
                }
                strXML.Append("</CheckPoints>");

                // The XML travels as a single NVarChar parameter, so the procedure receives the
                // whole batch in one call.
                ReturnValue = Convert.ToInt32((await ClConnObj.ExecuteSQLScalarAsync(tableTypeName, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@CheckPointXML",SqlDbType.NVarChar,strXML.ToString()),
                    })));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return ReturnValue;
        }

        /// <summary>
        /// Replaces &amp;, &gt;, double quote, &lt; and single quote with '#'-prefixed tokens so
        /// the text can sit inside a quoted XML attribute. Null is returned as null.
        /// </summary>
        internal static string clQuote(string str)
        {
            if (str != null)
            {
                str = str.Replace("&", "#amp;");
                str = str.Replace(">", "#gt;");
                str = str.Replace("\"", "#quot;");
                str = str.Replace("<", "#lt;");
                str = str.Replace("'", "#39;");
                str = str.Replace("#39;'", "\"");
            }
            return str;
        }
    }
}
