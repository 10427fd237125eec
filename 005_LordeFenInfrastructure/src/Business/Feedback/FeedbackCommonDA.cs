/*
 * Reads the feedback category and type lists through one generic helper. The helper sends an id,
 * an obsolete flag and an organisation to a named procedure and maps the rows to the requested
 * type. Failures of the call are logged and yield an empty list.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FeedbackBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Feedback
{
    public class FeedbackCommonDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private const string _pFeedbackCategoryList = "[sSupport].[pFeedbackCategoryListGet]";
        private const string _pFeedbackTypeList = "[sSupport].[pFeedbackTypeListGet]";

        public FeedbackCommonDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each access builds a new clConn from the injected settings.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// Category rows are mapped onto FeedbackTemplate objects.
        /// </summary>
        public async Task<List<FeedbackTemplate>> ListFeedbackCatogory(FeedbackCommonSearch search)
        {
            return await List<FeedbackTemplate>(_pFeedbackCategoryList, search);
        }

        public async Task<List<FeedbackTypeMaster>> ListFeedbackType(FeedbackCommonSearch search)
        {
            return await List<FeedbackTypeMaster>(_pFeedbackTypeList, search);
        }

        /// <summary>
        /// Both lists send the same three values as strings. Because the list starts empty and is
        /// replaced only on success, an empty result means either no rows or a logged exception.
        /// </summary>
        private async Task<List<T>> List<T>(string procedure, FeedbackCommonSearch search)
        {
            List<T> list = new List<T>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<T>(procedure, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, search.Id.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.SmallInt, search.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, search.OrgId.ToString()));
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }
    }
}
