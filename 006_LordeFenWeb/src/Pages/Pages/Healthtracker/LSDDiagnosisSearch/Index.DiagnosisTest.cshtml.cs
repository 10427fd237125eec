/*
 * Two Razor Pages handlers on the partial IndexModel that answer with JSON. The GET handler asks
 * HTOutputTB for data on a patient id and turns the returned long into a status code and message.
 * The POST handler requires an anti-forgery token. It reads PatientId from the form and loads the
 * patient's details. When a row exists, it passes that row's fields to GetDataFromTable under the
 * name GetPhenoGeneDiagnosisMaster. The handlers share no state; each builds its own response.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel :MasterPageModel
    {
        public async Task<JsonResult> OnGetLoadData(long PatientId)
        {
            StatusInfo objInfo = new StatusInfo();
            LordeFen.Core.Common.Common objCommon = new LordeFen.Core.Common.Common();
            dynamic objData = new { };
            string strStatusCode = "";
            string strResult = "";


            long saveFlag = -1;

            System.Collections.Generic.List<LordeFen.Core.Business.CommunicationBE.Circular> objCircular = new System.Collections.Generic.List<LordeFen.Core.Business.CommunicationBE.Circular>();

            HTOutputTB objHTO = new HTOutputTB();
            // getData returns a long that serves twice: as the Data payload and as the input to
            // getResultCode. The client therefore sees the same number raw and as a status.
            saveFlag = await objHTO.getData(Convert.ToString(PatientId));
            objData = saveFlag;



            strStatusCode = objInfo.getResultCode(Convert.ToString(saveFlag));
            // getResult maps the status code to message text for the component result type.
            strResult = objInfo.getResult(strStatusCode, ResultTypes.component);

            // The key here is operationSuccess, but the POST handler uses Success, so client code
            // must read the key that matches the handler it called.
            return new JsonResult(new
            {
                operationSuccess = Convert.ToString(strStatusCode),
                notify = strResult,
                Data = objData
            });

        }



        [ValidateAntiForgeryToken]
        public async Task<JsonResult> OnPostLSDDiagnosisTest(dynamic str)
        {
            StatusInfo objInfo = new StatusInfo();
            StatusInfo objInfo2 = new StatusInfo();
            StatusInfo objInfo3 = new StatusInfo();
            LordeFen.Core.Common.Common objCommon = new LordeFen.Core.Common.Common();

            dynamic objData = new { };
            string strStatusCode = "";
            string strResult = "";

            DateTime DOBy; DateTime DODt; int Age = 0;
            string PatientId, FName, MName, LName, retGender, Salutation, DOB; DateTime? DOD; string ShortName; string Trialcode;
            long saveFlag = -1;


            System.Collections.Generic.List<LordeFen.Core.Business.CommunicationBE.Circular> objCircular = new System.Collections.Generic.List<LordeFen.Core.Business.CommunicationBE.Circular>();

            LordeFen.Core.Business.PA.Patient objPatient = new LordeFen.Core.Business.PA.Patient();



            // The id comes from the posted form field, not from the str parameter.
            PatientId = Convert.ToString(Request.Form["PatientId"]);

            DataSet ds = await objPatient.GetPatientDetails(PatientId   );

            // With no dataset, no table or no row, the lookup is skipped and the JSON below is
            // returned with the values set at the top.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                FName = Convert.ToString(ds.Tables[0].Rows[0]["FName"]);
                MName = Convert.ToString(ds.Tables[0].Rows[0]["MName"]);
                LName = Convert.ToString(ds.Tables[0].Rows[0]["LName"]);
                retGender = Convert.ToString(ds.Tables[0].Rows[0]["Gender"]);
                Salutation = Convert.ToString(ds.Tables[0].Rows[0]["Salutation"]);



                // DOB is converted directly, so a blank cell throws FormatException, because
                // DBNull gives an empty string. DOD instead passes through CHKBLANKNEW with DATE
                // before conversion.
                DOBy = Convert.ToDateTime(ds.Tables[0].Rows[0]["DOB"].ToString());
                DOD = Convert.ToDateTime(objCommon.CHKBLANKNEW(Convert.ToString(ds.Tables[0].Rows[0]["DOD"]), "DATE"));
                ShortName = Convert.ToString(ds.Tables[0].Rows[0]["ShortName"]);
                Trialcode = Convert.ToString(ds.Tables[0].Rows[0]["TrialCode"]);


             // The arguments are re-read from the row as strings rather than taken from the locals
             // above. The patient id passed is the row's PatientId column, not the form value.
             await   GetDataFromTable("GetPhenoGeneDiagnosisMaster", ds.Tables[0].Rows[0]["PatientId"].ToString(), _IConfiguration, ds.Tables[0].Rows[0]["FName"].ToString(), ds.Tables[0].Rows[0]["MName"].ToString(), ds.Tables[0].Rows[0]["LName"].ToString(),
                                ds.Tables[0].Rows[0]["Gender"].ToString(), ds.Tables[0].Rows[0]["Salutation"].ToString(), ds.Tables[0].Rows[0]["DOB"].ToString(), ds.Tables[0].Rows[0]["TrialCode"].ToString(), ds.Tables[0].Rows[0]["DOD"].ToString(), ds.Tables[0].Rows[0]["ShortName"].ToString());
            }



            return new JsonResult(new
            {

                Success       = strStatusCode,
                notify        = strResult,
                Data          = objData
            });
        }
    }
}
