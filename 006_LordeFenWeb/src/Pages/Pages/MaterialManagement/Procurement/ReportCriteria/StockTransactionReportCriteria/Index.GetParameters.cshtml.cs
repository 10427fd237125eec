/*
 * Builds the list of named, typed parameters for a stock transaction report. It reads a dynamic
 * criteria object and adds the signed-in user's organisation and store location from
 * SecuritySession. Each optional criterion is handled one of three ways: left out of the list
 * (report id and dates), sent as DBNull, or replaced by 0 or an empty string. Because of this, how
 * many entries the list holds depends on the input. Entries appear in the order they are added.
 */
using Dapper;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.VisualBasic;
using MimeKit.Encodings;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System.Data;
using System.Text;
using System.Web;
using static QRCoder.PayloadGenerator;
using System.Drawing.Printing;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockTransactionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// StockTransactionObj is dynamic, so each member access and comparison is bound at run
        /// time. A missing member or a type that cannot be compared throws, and that exception
        /// reaches the catch below.
        /// </summary>
        private List<ReportParameter> GetParameters(dynamic StockTransactionObj)
        {
            List<ReportParameter> _parameters = new List<ReportParameter>();

            try
            {
                ReportParameter _parameter = null;

                // @rReportId is added only when Report is positive. A Report of zero or below
                // leaves the parameter out entirely instead of sending a null, so the list may
                // begin with @rFilterId.
                if (StockTransactionObj.Report > 0)
                {
                    _parameter = new ReportParameter();
                    _parameter.Name = "@rReportId";
                    _parameter.Value = StockTransactionObj.Report;
                    _parameter.Type = DbType.Int32;

                    _parameters.Add(_parameter);
                }

                _parameter = new ReportParameter();
                _parameter.Name = "@rFilterId";
                // A negative Filter such as -1 is sent as DBNull.Value. Zero and any positive
                // value pass through unchanged.
                _parameter.Value = (StockTransactionObj.Filter < 0) ? DBNull.Value : StockTransactionObj.Filter;
                _parameter.Type = DbType.Int32;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rOrgId";
                // The organisation id comes from the session profile rather than from the criteria
                // object.
                _parameter.Value = SecuritySession.UserProfile.OrgId;
                _parameter.Type = DbType.Int32;

                _parameters.Add(_parameter);

                // Each date is added only when it is not an empty string. Its Value is parsed and
                // re-formatted as a yyyy-MM-dd string, so the time part is dropped even though the
                // declared Type is DateTime.
                if (StockTransactionObj.FromDate != "")
                {

                    _parameter = new ReportParameter(); //rFromDate
                    _parameter.Name = "@rFromDate";
                    _parameter.Value = Convert.ToDateTime(StockTransactionObj.FromDate.Value).ToString("yyyy-MM-dd"); ;
                    _parameter.Type = DbType.DateTime;

                    _parameters.Add(_parameter);
                }
                if (StockTransactionObj.ToDate != "")
                {
                    _parameter = new ReportParameter(); //rToDate
                    _parameter.Name = "@rToDate";
                    _parameter.Value = Convert.ToDateTime(StockTransactionObj.ToDate.Value).ToString("yyyy-MM-dd");
                    _parameter.Type = DbType.DateTime;

                    _parameters.Add(_parameter);
                }

                _parameter = new ReportParameter();
                _parameter.Name = "@rStoreLocationId";
                _parameter.Value = SecuritySession.UserProfile.StoreLocationId;
                _parameter.Type = DbType.Int32;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rId";
                // The test is on the string form of ItemCodes. When that string is empty, an empty
                // string is sent.
                _parameter.Value = (!string.IsNullOrEmpty(StockTransactionObj.ItemCodes.ToString())) ? StockTransactionObj.ItemCodes : "";
                _parameter.Type = DbType.String;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rMainGroupId";
                // A negative group id becomes 0 here, unlike Filter, which becomes DBNull. For
                // example, a MainGroup of -1 sends 0.
                _parameter.Value = (StockTransactionObj.MainGroup < 0) ? 0 : StockTransactionObj.MainGroup;
                _parameter.Type = DbType.Int32;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rSubGroupId";
                _parameter.Value = (StockTransactionObj.SubGroup < 0) ? 0 : StockTransactionObj.SubGroup;
                _parameter.Type = DbType.String;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rItemCode";
                // Only a null ItemCode falls back to "". ItemName below is instead tested through
                // its string form.
                _parameter.Value = StockTransactionObj.ItemCode ?? "";
                _parameter.Type = DbType.String;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rItemName";
                _parameter.Value = (!string.IsNullOrEmpty(StockTransactionObj.ItemName.ToString())) ? StockTransactionObj.ItemName : "";
                _parameter.Type = DbType.String;

                _parameters.Add(_parameter);

                // stringbuilder is run with the criteria before builder1 and builder2 are read for
                // the two builder parameters.
                StringBuilder builder = stringbuilder(StockTransactionObj);

                _parameter = new ReportParameter();
                _parameter.Name = "@rBuilder1";
                _parameter.Value = builder1.ToString();
                _parameter.Type = DbType.String;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter();
                _parameter.Name = "@rBuilder2";
                _parameter.Value = builder2.ToString();
                _parameter.Type = DbType.String;

                _parameters.Add(_parameter);

                _parameter = new ReportParameter(); //TagIds
                _parameter.Name = "@rTagIds";
                // TagBox is sent as its string form, or "" when that is empty. No Type is set
                // here, so this parameter keeps whatever default ReportParameter has.
                if (!string.IsNullOrEmpty(StockTransactionObj.TagBox.ToString()))
                {
                    _parameter.Value = StockTransactionObj.TagBox.ToString();
                }
                else
                {
                    _parameter.Value = "";
                }

                _parameters.Add(_parameter);
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller never gets a partial list.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            // This is reached only when every step above succeeded.
            return _parameters;
        }
    }
}
