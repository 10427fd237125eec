/*
 * Builds the ordered list of typed report parameters for the ambulance asset check report.
 * GetParameters adds the ambulance, year and month ids, and adds from and to dates only when
 * IsConfig is set. It then calls stringbuilder to fill two static StringBuilders shared by all
 * requests and copies their text into two string parameters. The lock on Builder1 guards both
 * builders, so filling and reading them happen as one step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;


namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Shared across every request and thread, and only touched while the lock on this object
        /// is held; that lock also covers Builder2.
        /// </summary>
        private static StringBuilder Builder1 = new StringBuilder();
        private static StringBuilder Builder2 = new StringBuilder();

        public static List<ReportParameter> GetParameters(
          int AmbulanceId,
          int YearId,
          int MonthId,
          string AmbulanceCode,
          string YearCode,
          string MonthCode,
          string FromDate,
          string ToDate,
          bool IsConfig
       )
        {

            List<ReportParameter> reportParameterList = new List<ReportParameter>();
            ReportParameter reportParameter = null;
            reportParameter = new ReportParameter();
            // The list order is ambulance, year, month, then the optional dates, then the two
            // builder strings.
            reportParameter.Name = "@rAmbulanceId";
            reportParameter.Value = (object)AmbulanceId;
            reportParameter.Type = DbType.Int32;
            reportParameterList.Add(reportParameter);
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rCheckYear";
            reportParameter.Value = (object)YearId;
            reportParameter.Type = DbType.Int16;
            reportParameterList.Add(reportParameter);
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rCheckMonth";
            reportParameter.Value = (object)MonthId;
            reportParameter.Type = DbType.Int16;
            reportParameterList.Add(reportParameter);

             if (IsConfig)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFromDate";
                // Convert.ToDateTime parses with the current culture. A null string gives
                // DateTime.MinValue, and unparseable text throws a FormatException out of
                // GetParameters.
                reportParameter.Value = Convert.ToDateTime(FromDate);
                reportParameter.Type = DbType.Date;
                reportParameterList.Add(reportParameter);
             }
             if (IsConfig)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rToDate";
                reportParameter.Value = Convert.ToDateTime(ToDate);
                reportParameter.Type = DbType.Date;
                reportParameterList.Add(reportParameter);
             }

            string builder1Text;
            string builder2Text;
            // Holding the lock across the fill and both ToString calls stops another request from
            // clearing or refilling the builders in between. The same thread takes the lock again
            // inside stringbuilder, which Monitor allows.
            lock (Builder1)
            {
                stringbuilder(AmbulanceCode, YearCode, MonthCode);
                builder1Text = IndexModel.Builder1.ToString();
                builder2Text = IndexModel.Builder2.ToString();
            }
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rBuilder1";
            reportParameter.Value = (object)builder1Text;
            reportParameter.Type = DbType.String;
            reportParameterList.Add(reportParameter);
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rBuilder2";
            reportParameter.Value = (object)builder2Text;
            reportParameter.Type = DbType.String;
            reportParameterList.Add(reportParameter);

            return reportParameterList;
        }


        public static void stringbuilder(
         string AmbulanceCode,
         string YearCode,
         string MonthCode
      )
        {
            try
            {

                lock (Builder1)
                {
                    Builder1.Clear();
                    Builder2.Clear();
                    // Each code is HTML-encoded before it is wrapped in markup, so "A&1" becomes
                    // "A&amp;1", and each line ends with a <br>.
                    Builder1.Append("<b>Ambulance Code : </b>" + WebUtility.HtmlEncode(AmbulanceCode) + "<br>");
                    Builder1.Append("<b>Check Year : </b>" + WebUtility.HtmlEncode(YearCode) + "<br>");
                    Builder1.Append("<b>Check Month : </b>" + WebUtility.HtmlEncode(MonthCode) + "<br>");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers read whatever the builders held when
                // the failure happened.
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Holds three string results, one each for the ambulance, year and month lists.
        /// </summary>
        public class GetDropDownList
        {
            public string AmbulanceRes { get; set; }
            public string YearRes { get; set; }
            public string MonthRes { get; set; }
        }
    }
}
