/*
 * Serves a Razor Pages POST handler that fills a diagnosis-analysis report filter. It runs a
 * stored procedure through the repository and maps the first result table's ID and Name columns
 * into a JSON list. Every path returns the same Message, StatusCode and DataCollection shape.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Location.Interfaces;
using System.Data;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Built once per page model instance, from a connection and a transaction that each come
        /// from a separate SessionTools instance.
        /// </summary>
        private readonly ICnF _repository_CnF = new LordeFen.Infrastructure.Repositories.CnF.CnFRepository(new SessionTools().GetConnection(), new SessionTools().GetTrans());

        [BindProperty]
        public int ModuleID { get; set; }
        [BindProperty]
        public int SubModuleID { get; set; }
        public int ViewFlag { get; set; }
        public IndexModel()
        {
        }

        public async Task<JsonResult> OnPostLoadDiagnosisAnalysisReportFilterAsync()
        {
            // The default result is StatusCode 500 with an empty list.
            object _str = new
            {
                Message = string.Empty,
                StatusCode = 500,
                DataCollection = new List<dynamic>()
            };

            try
            {
                // Task.Run moves the synchronous call onto a thread-pool thread, and null passes
                // no parameters.
                var _ds = await Task.Run(() => _repository_CnF.GetDataSetFromDatabase("CnF_LordeFen_GetDiagnosisAnalysisReportFilter", "dbo", null));
                // Only a table's presence is checked, so a first table with zero rows still
                // returns 200 with an empty list.
                if (((DataSet)_ds)?.Tables != null && ((DataSet)_ds).Tables.Count > 0)
                {
                    var q = from DataRow dr in ((DataSet)_ds).Tables[0].Rows
                            select new
                            {
                                // Convert.ToString turns a DBNull value into an empty string.
                                ID = Convert.ToString(dr["ID"]),
                                Name = Convert.ToString(dr["Name"])
                            };

                    _str = new
                    {
                        Message = "Success!",
                        StatusCode = 200,
                        DataCollection = q.ToList<dynamic>()
                    };
                }
                else
                {
                    _str = new
                    {
                        Message = string.Empty,
                        StatusCode = 500,
                        DataCollection = new List<dynamic>()
                    };
                }
            }
            catch (Exception ex)
            {
                // The exception's message goes to the client in the body.
                _str = new
                {
                    Message = ex.Message,
                    StatusCode = 500,
                    DataCollection = new List<dynamic>()
                };
            }

            // StatusCode is only a body field, and the HTTP response status is left to
            // JsonResult's default.
            return new JsonResult((object)_str);
        }
    }
}
