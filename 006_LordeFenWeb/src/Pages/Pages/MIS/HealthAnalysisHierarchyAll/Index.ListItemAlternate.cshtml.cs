/*
 * Handles a page POST by running the MIS_FunctionSession list query for the posted value and
 * returning the resulting DataSet as JSON.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using Quartz;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.HealthAnalysisHierarchyAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostListItemAsync(object str)
        {
            // Task.Run moves the synchronous query onto a thread-pool thread, so the handler can
            // await it.
            DataSet dat = await Task.Run(() => MIS_FunctionSession.HealthAnalysisHierarchyAll_List(str));
            return new JsonResult(dat);
        }
    }
}
