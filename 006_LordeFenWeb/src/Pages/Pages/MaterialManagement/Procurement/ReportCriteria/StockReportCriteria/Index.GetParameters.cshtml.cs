/*
 * Builds the ordered list of named ReportParameter values for a stock report from a dynamic
 * criteria object. Most values come from the criteria, while store location and organisation come
 * from the signed-in user's SecuritySession profile. Group and category ids are forced to 0 when
 * not positive, and each flag is reduced to true or false. Date bounds are added only for certain
 * report ids: three of them fill a missing bound with the minimum or maximum date, and one leaves
 * a missing bound out. Any exception is logged, and the parameters collected up to that point are
 * returned.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.ReportCriteria.StockReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// StockReport is dynamic, so every member read is bound at runtime. A missing member or a
        /// mismatched comparison throws there, and the catch below then ends the build early.
        /// </summary>
        private List<ReportParameter> GetParameters(dynamic StockReport)
        {
           
            // Declared outside the try, so whatever was added before a failure is still returned
            // to the caller.
            var parameters = new List<ReportParameter>();

            try
            {

                // One variable is reused, but each block assigns a new instance before filling it,
                // so the list entries never share state.
                ReportParameter parameter;

                parameter = new ReportParameter();
                parameter.Name = "@rReportId";
                parameter.Value = StockReport.Report;
                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                // Taken from the session profile, not from the submitted criteria, so the report
                // is limited to the user's own store location.
                parameter.Value = SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.String;
                parameters.Add(parameter);


                parameter = new ReportParameter();
                parameter.Name = "@rMainGroupId";
                // Zero or negative selections are sent as 0. For example, MainGroup -1 gives 0 and
                // MainGroup 7 stays 7. SubGroup and StockItemCategory below follow the same rule.
                parameter.Value = StockReport.MainGroup <= 0 ? 0 : StockReport.MainGroup;
                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rSubGroupId";
                parameter.Value = StockReport.SubGroup <= 0 ? 0 : StockReport.SubGroup;
                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rStockItemCategoryId";
                parameter.Value = StockReport.StockItemCategory <= 0 ? 0 : StockReport.StockItemCategory;
                parameter.Type = DbType.String;
                parameters.Add(parameter);


                // An exact ItemCode takes precedence over CodeLike. For example, ItemCode "" with
                // CodeLike 3 sends 3, and ItemCode "" with CodeLike 0 sends an empty string.
                // Exactly one @rItemCode entry is added either way.
                if (StockReport.ItemCode != "")
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rItemCode";
                    parameter.Value = StockReport.ItemCode;
                    parameter.Type = DbType.String;
                    parameters.Add(parameter);
                }
                else if (StockReport.CodeLike > 0)
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rItemCode";
                    parameter.Value = StockReport.CodeLike;
                    parameter.Type = DbType.String;
                    parameters.Add(parameter);
                }
                else
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rItemCode";
                    parameter.Value = string.Empty;
                    parameter.Type = DbType.String;
                    parameters.Add(parameter);
                }


                // Every branch adds exactly one @rItemName entry, so the parameter is always
                // present whatever the criteria hold.
                if (StockReport.ItemName != "")
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rItemName";
                    parameter.Value = StockReport.ItemName;
                    parameter.Type = DbType.String;
                    parameters.Add(parameter);
                }
                else if (StockReport.ItemName != null)
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rItemName";
                    parameter.Value = StockReport.ItemName;
                    parameter.Type = DbType.String;
                    parameters.Add(parameter);
                }
                else
                {
                    parameter = new ReportParameter();
                    parameter.Name = "@rItemName";
                    parameter.Value = string.Empty;
                    parameter.Type = DbType.String;
                    parameters.Add(parameter);
                }


                // Only a value equal to true sends true; false or null sends false. The entry is
                // still typed DbType.String, like the other flags below.
                parameter = new ReportParameter();
                parameter.Name = "@rIsAllowDirectIssue";
                if (StockReport.AllowDirectIssue == true)
                    parameter.Value = true;
                else
                    parameter.Value = false;

                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rIsNotInStore";
                if (StockReport.NotInStore == true)
                    parameter.Value = true;
                else
                    parameter.Value = false;

                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rIsBlockedForIssue";
                // The value is read from BlockedForOldIssue although the parameter is named
                // @rIsBlockedForIssue.
                if (StockReport.BlockedForOldIssue == true)
                    parameter.Value = true;
                else
                    parameter.Value = false;

                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rIsFirstAdd";
                if (StockReport.FirstAid == true)
                    parameter.Value = true;
                else
                    parameter.Value = false;

                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rIsInactive";
                if (StockReport.IsObsolote == true)
                    parameter.Value = true;
                else
                    parameter.Value = false;

                parameter.Type = DbType.String;
                parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rOrgId";
                // Like the store location, the organisation comes from the session profile and is
                // sent as a string-typed parameter.
                parameter.Value = SecuritySession.UserProfile.OrgId;
                parameter.Type = DbType.String;
                parameters.Add(parameter);

                // stringbuilder is given the criteria before builder1 and builder2 are read into
                // the next two parameters.
                StringBuilder builder = stringbuilder(StockReport);
                parameter = new ReportParameter();
                parameter.Name = "@rBuilder1";
                parameter.Value = builder1.ToString();
                parameter.Type = DbType.String;
                parameters.Add(parameter);


                parameter = new ReportParameter();
                parameter.Name = "@rBuilder2";
                parameter.Value = builder2.ToString();
                parameter.Type = DbType.String;
                parameters.Add(parameter);

                // Only these three report ids and 10130 below receive date parameters; any other
                // report id gets no @rFromDate or @rToDate entry.
                if (StockReport.Report == 10127 || StockReport.Report == 10129 || StockReport.Report == 20480)
                {
                    // FromDate and ToDate are read through dynamic, so a missing date is a null
                    // reference; it is checked before ToString is called, and a missing or empty
                    // date falls back to the minimum or maximum date.
                    if (StockReport.FromDate == null || StockReport.FromDate.ToString() != null)
                    {
                        // The guard above passes for a null date and for any date whose text is
                        // not null, so this report group normally sends both bounds.
                        parameter = new ReportParameter();
                        parameter.Name = "@rFromDate";
                        if (StockReport.FromDate != null && StockReport.FromDate.ToString() != "")
                        {
                            // The date is sent as yyyy-MM-dd text while Type says DbType.Date.
                            // Reading .Value works through dynamic on a nullable date.
                            parameter.Value = (Convert.ToDateTime(StockReport.FromDate.Value)).ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            // With no start date, the minimum DateTime leaves the range open at
                            // the low end.
                            parameter.Value = DateTime.MinValue;

                        }
                        parameter.Type = DbType.Date;
                        parameters.Add(parameter);
                    }

                    if (StockReport.ToDate == null || StockReport.ToDate.ToString() != null)
                    {
                        parameter = new ReportParameter();
                        parameter.Name = "@rToDate";
                        if (StockReport.ToDate != null && StockReport.ToDate.ToString() != "")
                        {
                            parameter.Value = (Convert.ToDateTime(StockReport.ToDate.Value)).ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            // With no end date, the maximum DateTime leaves the range open at the
                            // high end.
                            parameter.Value = DateTime.MaxValue;
                        }
                        parameter.Type = DbType.Date;
                        parameters.Add(parameter);
                    }
                }
                else if (StockReport.Report == 10130)
                {
                    // For report 10130, a bound is added only when it is given. A missing bound
                    // leaves the parameter name out entirely instead of filling it.
                    if (StockReport.FromDate != null && StockReport.FromDate.ToString() != "")
                    {
                        parameter = new ReportParameter();
                        parameter.Name = "@rFromDate";
                        if (StockReport.FromDate != null)
                        {
                            parameter.Value = (Convert.ToDateTime(StockReport.FromDate.Value)).ToString("yyyy-MM-dd");
                        }
                        parameter.Type = DbType.Date;
                        parameters.Add(parameter);
                    }

                    if (StockReport.ToDate != null && StockReport.ToDate.ToString() != "")
                    {
                        parameter = new ReportParameter();
                        parameter.Name = "@rToDate";
                        // This check repeats the outer condition, so Value is always set when the
                        // entry is added.
                        if (StockReport.ToDate.ToString() != "")
                        {
                            parameter.Value = (Convert.ToDateTime(StockReport.ToDate.Value)).ToString("yyyy-MM-dd");
                        }
                        parameter.Type = DbType.Date;
                        parameters.Add(parameter);
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller receives a possibly shorter
                // list with no sign of the failure.
                Log.Error(ex, ex.Message);
            }

            // Parameters are returned in the order they were added: report, store, groups, item
            // filters, flags, organisation, builders, then any dates.
            return parameters;
        }

        
    }
}
