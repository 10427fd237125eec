/*
 * Calculates Health Index scores for the current company and returns them as an Excel download.
 * Blood-test weightages are read first and joined into one weighted expression string, which a
 * second business-logic call uses to return per-staff score rows. Those rows are copied into a
 * fixed-column table with scores rounded to two decimals, and the result set's first table is then
 * saved in bulk under the given main type and setup group. The same type and group, plus a file
 * name built from Obj, drive the report. If either business-logic call yields no rows, the handler
 * returns JSON 0 instead of a file.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Infrastructure.Business;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex;

public partial class IndexModel : MasterPageModel
{
    /// <summary>
    /// Handle Health Index (HI) score calculation for an organization.
    /// </summary>
    /// <returns>Scored result as an Excel.</returns>
    public async Task<IActionResult> OnPostCalculateHealthIndex(
        dynamic Obj,
        int MainTypeId,
        int SetupGroupId
    )
    {
        // Obj serves as both the file-name prefix and the report objective, with a fixed prefix
        // used when it is null, so MainTypeId 3 and SetupGroupId 7 give "HealthIndex - 3_7.xlsx".
        try
        {
            //..Basic Parameters
            if (Obj == null)
                Obj = "HealthIndex - ";

            //..Read Weightages
            //                                                          p1   p2   p3   p4
            DataSet dsWeightage = await BizLogicActionAsync(new BizLogicModel(
                                SysID : BIZSysID.UT_MASTER_MAIN,
                                Type : "WeightageScore",
                                TabNo : 0,
                                ReturnSingleDataSet : true,
                                Parameters : [States.CompanyID, null, null, "M"],
                                ShowErrorOnUI : true,
                                TransString : true,
                                TransDB : true));
            // Without weightage rows there is no expression to send on, so the caller receives 0
            // rather than a file.
            if (dsWeightage == null || dsWeightage.Tables.Count == 0 || dsWeightage.Tables[0].Rows.Count == 0)
                return new JsonResult(0);

            //..Prepare string to execute calculations
            StringBuilder sbWeightage = new StringBuilder();
            foreach (DataRow row in dsWeightage.Tables[0].Rows)
            {
                // The separator goes only between terms, so the string never starts or ends with a
                // comma.
                if (sbWeightage.Length > 0)
                    sbWeightage.Append(" ,  ");

                // Each row adds "name *weight"; rows ("A", 0.30) and ("B", 0.20) build "A *0.30 ,
                // B *0.20".
                sbWeightage.Append($"{row.Field<string>("BloodTest")} *{row.Field<decimal>("Weightage")}");
            }

            //..Calculate BMI & Hip/Waist ratio and find the overall result.
            DataSet dsMHIScore = await BizLogicActionAsync(new BizLogicModel(
                                SysID : BIZSysID.MG_MHI_SCORE,
                                Type : "FromScore",
                                TabNo : 0,
                                ReturnSingleDataSet : true,
                                Parameters : [States.CompanyID, null, null, "M", sbWeightage.ToString()],
                                ShowErrorOnUI : true,
                                TransString : true,
                                TransDB : true));
            // An empty score result stops here with the same 0 response, before anything is saved.
            if (dsMHIScore == null || dsMHIScore.Tables.Count == 0 || dsMHIScore.Tables[0].Rows.Count == 0)
                return new JsonResult(0);

            // These are declared once and overwritten on every row, so no value carries over
            // between staff.
            decimal AgeWiseScore = 0.0M, BMIScore = 0.0M, RatioScore = 0.0M, CommonScore = 0.0M;

            //..Format scores into a Data Table.
            DataTable dtNew = new DataTable();
            // Source columns are renamed into this layout, for example LoginName to NRIC, StaffID
            // to UserID and StaffDept to Department.
            dtNew.Columns.Add("NRIC", typeof(string));
            dtNew.Columns.Add("UserID", typeof(int));
            dtNew.Columns.Add("EMPID", typeof(string));
            dtNew.Columns.Add("Password", typeof(string));
            dtNew.Columns.Add("FirstName", typeof(string));
            dtNew.Columns.Add("LastName", typeof(string));
            dtNew.Columns.Add("Department", typeof(string));
            dtNew.Columns.Add("Section", typeof(string));
            dtNew.Columns.Add("AgeGroup", typeof(string));
            dtNew.Columns.Add("GroupID", typeof(int));
            dtNew.Columns.Add("AgeGroupScore", typeof(decimal));
            dtNew.Columns.Add("BMIScore", typeof(decimal));
            dtNew.Columns.Add("RatioScore", typeof(decimal));
            dtNew.Columns.Add("TotalMHIScore", typeof(decimal));

            foreach (DataRow drSrc in dsMHIScore.Tables[0].Rows)
            {
                // Field<decimal> throws on a DBNull value, so a staff row with a missing score
                // aborts the whole run through the catch below.
                AgeWiseScore = drSrc.Field<decimal>("AgeWiseScore");
                BMIScore = drSrc.Field<decimal>("BMIScore");
                RatioScore = drSrc.Field<decimal>("RatioScore");
                CommonScore = drSrc.Field<decimal>("Result");

                //..Add records with proper format to be saved.
                DataRow newRow = dtNew.NewRow();
                newRow["NRIC"] = drSrc.Field<string>("LoginName");
                newRow["UserID"] = drSrc.Field<int>("StaffID");
                newRow["EMPID"] = drSrc.Field<string>("EmpCode");
                newRow["Password"] = drSrc.Field<string>("PassWord");
                newRow["FirstName"] = drSrc.Field<string>("FirstName");
                newRow["LastName"] = drSrc.Field<string>("LastName");
                newRow["Department"] = drSrc.Field<string>("StaffDept");
                newRow["Section"] = drSrc.Field<string>("Section");
                newRow["AgeGroup"] = drSrc.Field<string>("AgeGroup");
                newRow["GroupID"] = drSrc.Field<int>("GroupID");
                // AwayFromZero rounds 2.345 to 2.35, where the default to-even rounding would give
                // 2.34.
                newRow["AgeGroupScore"] = decimal.Round(AgeWiseScore, 2, MidpointRounding.AwayFromZero);
                newRow["BMIScore"] = decimal.Round(BMIScore, 2, MidpointRounding.AwayFromZero);
                newRow["RatioScore"] = decimal.Round(RatioScore, 2, MidpointRounding.AwayFromZero);
                newRow["TotalMHIScore"] = decimal.Round(CommonScore, 2, MidpointRounding.AwayFromZero);

                dtNew.Rows.Add(newRow);
            }

            // The raw score table is dropped and the formatted one added, so the first table
            // passed to the bulk save below is the reformatted data.
            dsMHIScore.Tables.RemoveAt(0);
            dsMHIScore.Tables.Add(dtNew);

            //..Save HI scores.
            ImportBulkMHIScoreResponse importResponse = await new ProgramDataModel().ImportBulkMHIScore_2025(
                                MainTypeId,
                                SetupGroupId,
                                dsMHIScore.Tables[0],
                                BIZSysID.MG_HI_CALCULATOR);


            //..Generate & download Health Index Excel Report.
            string excelName = Obj + MainTypeId + "_" + SetupGroupId + ".xlsx";

            // The report is built from the file name, objective and the same type and group used
            // for the save.
            return this.GenerateHealthIndexExcel(
                            FileName : excelName,
                            Objective : Obj,
                            MainTypeId : MainTypeId,
                            SetupGroupId : SetupGroupId);
        }
        catch (Exception ex)
        {
            // The error is logged under this page's name and then rethrown with its original stack
            // trace.
            LordeFen.Portal.Services.LogHelper.HandleCatch("IndexModel", ex);
            throw;
        }
    }
}
