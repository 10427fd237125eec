/*
 * Handles a page POST that takes an encrypted string, decrypts it into a JSON dictionary holding
 * branch and service-year filters, and passes both to a stored procedure. The procedure runs on a
 * thread-pool task inside its own Autofac lifetime scope, which is disposed once the data set
 * comes back. Each result table is flattened into a list of rows, each row a column-name-to-value
 * dictionary, and the list of tables is returned as JSON.
 */
using Autofac;
using Autofac.Features.Indexed;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetExTop5DetailsAsync(dynamic _str)
        {
            clsSecurity _clsSecurity = new clsSecurity();

            Dictionary<string, string> _objDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(_clsSecurity.doDecrypt(_str));
            // Both keys must be present, because the dictionary indexer throws
            // KeyNotFoundException if either is missing.
            string _branchIDs = _objDic["BranchIDs"];
            string _serviceYears = _objDic["ServiceYears"];




            DataSet _dt = await Task.Run(() =>
            {
                // Startup.AutofacContainer must already be set before this handler runs, since the
                // null-forgiving operator only silences the compiler warning.
                using (var scope = Startup.AutofacContainer!.BeginLifetimeScope())
                {
                    var _commonBU = scope.Resolve<CommonBU>();
                    StoreProcedureNames _objProcNames = new StoreProcedureNames();
                    var _parameters = new SPParameterBuilder();

                    _parameters.AddParameter("@BranchIDs", SqlDbType.NVarChar, QueryHelper.ConvertToStringQM(_branchIDs));
                    _parameters.AddParameter("@ServiceYears", SqlDbType.NVarChar, QueryHelper.ConvertToStringQM(_serviceYears));



                    string _procName = _objProcNames.GetPName(_objProcNames.spProcGetExTop5DetailsName);
                    return _commonBU.GetDataSetMultipleSP(_procName, _parameters.Parameters);
                }
            });

            List<List<Dictionary<string, object>>> dataList = new List<List<Dictionary<string, object>>> { };
            // The output keeps the order of the procedure's result sets, and a table with no rows
            // yields an empty inner list.
            foreach (DataTable table in _dt.Tables)
            {
                List<Dictionary<string, object>> tableRows = new List<Dictionary<string, object>>();
                foreach (DataRow row in table.Rows)
                {
                    Dictionary<string, object> dictionaryRow = new Dictionary<string, object>();
                    foreach (DataColumn col in table.Columns)
                    {
                        // Column names are unique within a DataTable, so each key is assigned once
                        // per row.
                        dictionaryRow[col.ColumnName] = row[col];
                    }
                    tableRows.Add(dictionaryRow);
                }
                dataList.Add(tableRows);
            }
            return new JsonResult(dataList);
        }
    }
}
