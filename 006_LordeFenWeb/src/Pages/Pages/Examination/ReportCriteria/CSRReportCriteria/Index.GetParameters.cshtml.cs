/*
 * Builds the ordered list of named, typed parameters for the CSR examination report, drawing on
 * the dynamic criteria object and on the signed-in user's security session. Each parameter is a
 * new ReportParameter whose Name, Value and DbType are set before it is appended, so list order
 * follows the code. Optional numeric filters fold zero or negative selections into 0, and the two
 * dates are added only when present. The helper stringbuilder is called before builder1 and
 * builder2 are read. Any exception is logged and null is returned instead of a list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using Serilog.Context;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// OtherExaminationReport is dynamic, so every member read below is bound at run time; a
        /// misspelled or absent member throws only when that line runs, and the catch turns it into
        /// a null result.
        /// </summary>
        public List<ReportParameter> GetParameters(dynamic OtherExaminationReport)
        {
            try

            {
                // A single paraReportType variable is reused, but each parameter gets a new
                // instance before it is filled, so entries already in the list are never
                // overwritten.
                List<ReportParameter> listOfReportParameter = new List<ReportParameter>();
                ReportParameter paraReportType;


                //0
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rReportId";
                paraReportType.Value = OtherExaminationReport.Report;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //1
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rSetupId";
                paraReportType.Value = OtherExaminationReport.Examination;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //2
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rStoreLocationId";
                // Store location, like the org and location ids further down, comes from the
                // session profile rather than from the submitted criteria.
                paraReportType.Value = SecuritySession.UserProfile.StoreLocationId;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //3
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rParticipantTypeId";
                // Choosing "All" is detected by its display name and sent as 0; any other name
                // passes the selected ParticipantType through unchanged.
                paraReportType.Value = (OtherExaminationReport.ParticipantTypeName == "All") ? 0 : OtherExaminationReport.ParticipantType;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //4
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rGenderId";
                // A gender of 0 or below is sent as 0, for example -1 becomes 0 while 2 stays 2.
                paraReportType.Value = (OtherExaminationReport.Gender <= 0) ? 0 : OtherExaminationReport.Gender;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //5
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rAgeFrom";
                paraReportType.Value = OtherExaminationReport.AgeFrom;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);
                //6
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rAgeTo";
                paraReportType.Value = OtherExaminationReport.AgeTo;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                // The date is skipped when its string form is empty. When either date is skipped,
                // every later entry sits one place lower in the list than its numbered comment
                // shows.
                if (OtherExaminationReport.FromDate.ToString() != "")
                {
                    //7
                    paraReportType = new ReportParameter();
                    paraReportType.Name = "@rFromDate";
                    // The value is reduced to a yyyy-MM-dd string, which drops any time part, even
                    // though the declared type is DateTime.
                    paraReportType.Value = (Convert.ToDateTime(OtherExaminationReport.FromDate.Value)).ToString("yyyy-MM-dd");
                    paraReportType.Type = DbType.DateTime;
                    listOfReportParameter.Add(paraReportType);
                }

                if (OtherExaminationReport.ToDate.ToString() != "")
                {
                    //8
                    paraReportType = new ReportParameter();
                    paraReportType.Name = "@rToDate";
                    paraReportType.Value = (Convert.ToDateTime(OtherExaminationReport.ToDate.Value)).ToString("yyyy-MM-dd");
                    paraReportType.Type = DbType.DateTime;
                    listOfReportParameter.Add(paraReportType);

                }


                //9
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rOrgId";
                paraReportType.Value = SecuritySession.UserProfile.OrgId;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);


                //10
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rLocationId";
                paraReportType.Value = SecuritySession.UserProfile.LocationId;
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                // This call must come before the two parameters below, which read builder1 and
                // builder2 rather than the returned builders.
                StringBuilder builders = stringbuilder(OtherExaminationReport);


                //11
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rBuilder1";
                paraReportType.Value = builder1.ToString();
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //12
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rBuilder2";
                paraReportType.Value = builder2.ToString();
                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);


                //13
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rEmployeeTypeGroupId";
                // A group of 0 or below is sent as 0, and this entry is declared Int32 while most
                // earlier ones are declared String.
                if (OtherExaminationReport.ToDateEmployeeTypeGroup > 0)
                {
                    paraReportType.Value = OtherExaminationReport.ToDateEmployeeTypeGroup;
                }
                else
                {
                    paraReportType.Value = 0;
                }

                paraReportType.Type = DbType.Int32;
                listOfReportParameter.Add(paraReportType);

                //14
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rEmployeeSubTypeId";
                // Same clamping as the group above: a positive subtype passes through, anything
                // else becomes 0.
                if (OtherExaminationReport.EmplopyeeSubType > 0)
                {
                    paraReportType.Value = OtherExaminationReport.EmplopyeeSubType;
                }
                else
                {
                    paraReportType.Value = 0;
                }

                paraReportType.Type = DbType.Int32;
                listOfReportParameter.Add(paraReportType);


                //15
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rEmployeeGroupId";
                if (OtherExaminationReport.EmployeeGroup > 0)
                {
                    paraReportType.Value = OtherExaminationReport.EmployeeGroup;
                }
                else
                {
                    paraReportType.Value = 0;
                }

                paraReportType.Type = DbType.Int32;
                listOfReportParameter.Add(paraReportType);


                //16
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rTargetGroupId";
                // The test is written the other way round from its neighbours but gives the same
                // result, 0 for non-positive and the value otherwise; the type here is String, not
                // Int32.
                if (OtherExaminationReport.TargetGroup <= 0)
                {
                    paraReportType.Value = 0;
                }
                else
                {
                    paraReportType.Value = OtherExaminationReport.TargetGroup;
                }

                paraReportType.Type = DbType.String;
                listOfReportParameter.Add(paraReportType);

                //17
                paraReportType = new ReportParameter();
                paraReportType.Name = "@rOtherTypeId";
                // A positive other type passes through as Int32; 0 or below is sent as 0.
                if (OtherExaminationReport.OtherType > 0)
                {
                    paraReportType.Value = OtherExaminationReport.OtherType;
                }
                else
                {
                    paraReportType.Value = 0;
                }

                paraReportType.Type = DbType.Int32;
                listOfReportParameter.Add(paraReportType);

                // On success the list holds 16 entries when both dates are missing, 17 when one is
                // present and 18 when both are.
                return listOfReportParameter;
            }
            catch (Exception e)
            {
                // Logging the exception with its message keeps the failure visible, since callers
                // only see the null return and must check for it before using the list.
                Log.Error(e, e.Message);
                return null;
            }

        }



    }
}
