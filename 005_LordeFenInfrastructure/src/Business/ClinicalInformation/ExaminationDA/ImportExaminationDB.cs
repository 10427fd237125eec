/*
 * Sends examination and OPD import data to SQL Server stored procedures in the sExamination schema
 * and returns what the procedures produce. Each public method gets a fresh clConn through
 * clConnObj, packs its arguments as named parameters with GetSqlParam or GetSqlParamDt, and awaits
 * a single procedure call. The three examination imports take either XML strings or DataTables and
 * return the procedure's DataSet, or null once an exception has been logged. The two OPD methods
 * instead return the procedure's scalar string, or a fixed failure message.
 * GetScreenValidationList reads from the sSecurity schema and yields null on failure, and no state
 * is shared between calls apart from the injected connection options.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Data;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

/// <summary>
/// Import ExaminationData DB for CRUD and list another extra method declare
/// </summary>
public partial class ImportExaminationDB
{
    #region private member
    /// <summary>
    /// Injected connection-string options, set once in the constructor and used only so that
    /// clConnObj can build a clConn from them.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    #endregion

    public ImportExaminationDB(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    /// <summary>
    /// Creates a new clConn on every read instead of caching one, so each GetSqlParam call in an
    /// argument list and the final execute call each get their own instance;
    /// ImportExaminationDatas, for example, reads it fifteen times per call (fourteen parameters
    /// plus getLongDataSetAsync).
    /// </summary>
    private clConn clConnObj
    {
        get
        {
            return new clConn(strConnectionString);
        }
    }

    /// <summary>
    /// Importdata into Database through stored Procedure.
    /// </summary>
    /// <param name="strExaminationXML">xml from Examination</param>
    /// <param name="strVitalXML">xml from vital</param>
    /// <param name="strDiseaseXML">xml from diseases</param>
    /// <param name="strHabitXML">xml from habit</param>
    /// <param name="strHistoryXML">xml from history</param>
    /// <param name="strDiagnosisXML">xml from diagnosis</param>
    /// <param name="strTestXML">xml from test</param>
    /// <param name="maintypeid">maintypeid</param>
    /// <param name="str">Employee id</param>
    /// <param name="strGeneralXML">xml from general</param>
    /// <param name="UserId">UserId</param>
    /// <param name="IsTemplateReview">IsTemplateReview</param>
    /// <returns></returns>
    public async Task<DataSet> ImportExaminationDatas(string strExaminationXML, string strVitalXML, string strDiseaseXML, string strHabitXML, string strHistoryXML, string strDiagnosisXML, string strTestXML, int maintypeid, string str, string strGeneralXML, long UserId, string strPulmonary, string strAudiometry, bool IsTemplateReview = false)
    {

        // The empty DataSet is replaced by the procedure result on success, but an exception makes
        // the method return null, so callers must check for null rather than for an empty set.
        DataSet dsImported = new DataSet();

        try
        {
            string strSql = "sExamination.pImportALLExaminationDatas";
            // All fourteen values go to pImportALLExaminationDatas as named parameters, with 3000
            // as the third argument of getLongDataSetAsync, as in the other DataSet imports.
            // Numbers and the flag are sent as strings tagged Int, BigInt and Bit: maintypeid 7
            // becomes "7", UserId 42 becomes "42" and IsTemplateReview false becomes "False".
            dsImported = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, 3000, [
            clConnObj.GetSqlParam("@rstrExaminationXML", SqlDbType.VarChar, strExaminationXML),
            clConnObj.GetSqlParam("@rstrVitalXML", SqlDbType.VarChar, strVitalXML),
            clConnObj.GetSqlParam("@rstrDiseaseXML", SqlDbType.VarChar, strDiseaseXML),
            clConnObj.GetSqlParam("@rstrHabitXML", SqlDbType.VarChar, strHabitXML),
            clConnObj.GetSqlParam("@rstrHistoryXML", SqlDbType.VarChar, strHistoryXML),
            clConnObj.GetSqlParam("@rstrDiagnosisXML", SqlDbType.VarChar, strDiagnosisXML),
            clConnObj.GetSqlParam("@rstrTestXML", SqlDbType.VarChar, strTestXML),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, maintypeid.ToString()),
            clConnObj.GetSqlParam("@rstr", SqlDbType.VarChar, str),
            clConnObj.GetSqlParam("@rstrGeneralXML", SqlDbType.VarChar, strGeneralXML),
            clConnObj.GetSqlParam("@rstrPulmonary", SqlDbType.VarChar, strPulmonary),
            clConnObj.GetSqlParam("@rstrAudiometry", SqlDbType.VarChar, strAudiometry),
            clConnObj.GetSqlParam("@rIsTemplateReview", SqlDbType.Bit, IsTemplateReview.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
            ]);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // The exception is logged through Serilog's static Log and then swallowed, so null is
            // the only sign of failure the caller receives.
            return null;
        }
        return dsImported;
    }

    /// <summary>
    /// Import ContractData Examination.
    /// </summary>
    /// <param name="strExaminationXML">xml from Examination</param>
    /// <param name="strVitalXML">xml from vital</param>
    /// <param name="strDiseaseXML">xml from diseases</param>
    /// <param name="strHabitXML">xml from habit</param>
    /// <param name="strHistoryXML">xml from history</param>
    /// <param name="strDiagnosisXML">xml from diagnosis</param>
    /// <param name="strTestXML">xml from test</param>
    /// <param name="maintypeid">maintypeid</param>
    /// <param name="str">Employee id</param>
    /// <param name="strGeneralXML">xml from general</param>
    /// <param name="UserId">UserId</param>
    /// <param name="strPulmonary">strPulmonary</param>
    /// <param name="strAudiometry">strAudiometry</param>
    /// <param name="strEmployeeDetail">strEmployeeDetail</param>
    /// <param name="strEmployeeJobDetail">strEmployeeJobDetail</param>
    /// <param name="strEmployeePersonalDetail">strEmployeePersonalDetail</param>
    /// <param name="strEmployeeCommunication">strEmployeeCommunication</param>
    /// <returns></returns>
    public async Task<DataSet> ImportContractExaminationDatas(string strExaminationXML, string strVitalXML, string strDiseaseXML, string strHabitXML, string strHistoryXML, string strDiagnosisXML, string strTestXML, int maintypeid, string str, string strGeneralXML, long UserId, string strPulmonary, string strAudiometry, string strEmployeeDetail, string strEmployeeJobDetail, string strEmployeePersonalDetail, string strEmployeeCommunication)
    {

        // Same contract as ImportExaminationDatas: an empty DataSet until the call succeeds, and
        // null after a logged exception.
        DataSet dsImported = new DataSet();

        try
        {
            string strSql = "sExamination.pImportALLContractExaminationDatas";
            // Sends the same twelve XML and id values as ImportExaminationDatas plus UserId, adds
            // the four employee detail strings and has no IsTemplateReview parameter.
            // Stored-procedure parameters are bound by name, so their order here need not follow
            // the procedure's declaration. The trailing comma is allowed in a C# collection
            // expression.
            dsImported = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, 3000, [
            clConnObj.GetSqlParam("@rstrExaminationXML", SqlDbType.VarChar, strExaminationXML),
            clConnObj.GetSqlParam("@rstrVitalXML", SqlDbType.VarChar, strVitalXML),
            clConnObj.GetSqlParam("@rstrDiseaseXML", SqlDbType.VarChar, strDiseaseXML),
            clConnObj.GetSqlParam("@rstrHabitXML", SqlDbType.VarChar, strHabitXML),
            clConnObj.GetSqlParam("@rstrHistoryXML", SqlDbType.VarChar, strHistoryXML),
            clConnObj.GetSqlParam("@rstrDiagnosisXML", SqlDbType.VarChar, strDiagnosisXML),
            clConnObj.GetSqlParam("@rstrTestXML", SqlDbType.VarChar, strTestXML),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, maintypeid.ToString()),
            clConnObj.GetSqlParam("@rstr", SqlDbType.VarChar, str),
            clConnObj.GetSqlParam("@rstrGeneralXML", SqlDbType.VarChar, strGeneralXML),
            

            clConnObj.GetSqlParam("@rstrPulmonary", SqlDbType.VarChar, strPulmonary),
            clConnObj.GetSqlParam("@rstrAudiometry", SqlDbType.VarChar, strAudiometry),
            clConnObj.GetSqlParam("@rstrEmployeeDetail", SqlDbType.VarChar, strEmployeeDetail),
            clConnObj.GetSqlParam("@rstrEmployeeJobDetail", SqlDbType.VarChar, strEmployeeJobDetail),
            clConnObj.GetSqlParam("@rstrEmployeePersonalDetail", SqlDbType.VarChar, strEmployeePersonalDetail),
            clConnObj.GetSqlParam("@rstrEmployeeCommunication", SqlDbType.VarChar, strEmployeeCommunication),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),

            ]);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // Failure again surfaces only as a null result after logging.
            return null;
        }
        return dsImported;
    }



    /// <summary>
    /// ImportOPD  into Database through stored Procedure.
    /// </summary>
    /// <param name="strExamination"></param>
    /// <param name="strPrescription"></param>
    /// <param name="UserId"></param>
    /// <param name="OrgId"></param>
    /// <param name="StoreLocationId"></param>
    /// <param name="UserSourceId"></param>
    /// <returns></returns>
    public async Task<string> ImportOPD(string strExamination, string strPrescription, long UserId, int OrgId, int StoreLocationId, long UserSourceId)
    {

        DataSet dsImported = new DataSet();
        string ErrMessage = string.Empty;
        try
        {
            string strSql = "sExamination.pImportALLOPDExamination";
            // The procedure's scalar result becomes the returned message, and what it contains is
            // decided by the procedure. UserId is sent as @rCreatedUserId, and UserSourceId goes
            // as BigInt next to the Int org and store location ids.
            ErrMessage = await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rstrExamination", SqlDbType.VarChar, strExamination),
            clConnObj.GetSqlParam("@rstrPrescription", SqlDbType.VarChar, strPrescription),
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
            clConnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, UserSourceId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
        }
        catch (Exception ex)
        {
            // On failure the error is logged and ErrMessage carries a failure message.
            Log.Error(ex, ex.Message);
            ErrMessage = "OPD import failed.";
        }
        // Callers receive either the procedure's scalar string or the fixed text "OPD import
        // failed.", so that text is how a caught exception shows up to them.
        return ErrMessage;
    }

    /// <summary>
    /// ValidateOPD  through stored Procedure.
    /// </summary>
    /// <param name="strExamination"></param>
    /// <param name="strPrescription"></param>
    /// <param name="UserId"></param>
    /// <param name="OrgId"></param>
    /// <param name="StoreLocationId"></param>
    /// <param name="AllowOnlyOPD"></param>
    /// <returns></returns>
    public async Task<string> ValidateOPD(string strExamination, string strPrescription, long UserId, int OrgId, int StoreLocationId, int AllowOnlyOPD)
    {

        string ErrMessage = string.Empty;
        try
        {
            string strSql = "sExamination.pValidateALLOPDExamination";
            // Runs the validation procedure with the same examination and prescription strings
            // that ImportOPD takes, but passes AllowOnlyOPD where ImportOPD passes UserSourceId.
            // The scalar it returns becomes the result, and an exception gives "OPD validation
            // failed." instead.
            ErrMessage = await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rstrExamination", SqlDbType.VarChar, strExamination),
            clConnObj.GetSqlParam("@rstrPrescription", SqlDbType.VarChar, strPrescription),
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
            clConnObj.GetSqlParam("@rAllowOnlyOPD", SqlDbType.Int, AllowOnlyOPD.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
        }
        catch (Exception ex)
        {
            // A failure is logged and leaves a failure message.
            Log.Error(ex, ex.Message);
            ErrMessage = "OPD validation failed.";
        }
        return ErrMessage;
    }

    /// <summary>
    /// Importdatatable into Database through stored Procedure.
    /// </summary>
    /// <param name="dtExamination">table from Examination</param>
    /// <param name="dtVitals">table from vital</param>
    /// <param name="dtDiseases">table from diseases</param>
    /// <param name="dtHabits">table from habit</param>
    /// <param name="dtHistory">table from history</param>
    /// <param name="dtDiagnosis">table from diagnosis</param>
    /// <param name="dtTests">table from test</param>
    /// <param name="maintypeid">maintypeid</param>
    /// <param name="str">Employee id</param>
    /// <param name="dtGeneral">table from general</param>
    /// <param name="UserId">UserId</param>
    /// <returns></returns>
    public async Task<DataSet> ImportExaminationDatatable(System.Data.DataTable dtExamination, System.Data.DataTable dtVitals,
           System.Data.DataTable dtDiseases, System.Data.DataTable dtHabits,
           System.Data.DataTable dtHistory, System.Data.DataTable dtDiagnosis, System.Data.DataTable dtTests, int maintypeid,
              string str, System.Data.DataTable dtGeneral, long UserId, System.Data.DataTable dtPulmonary, System.Data.DataTable dtAudiometry)
    {

        // As in the XML imports, the result is null after a logged exception.
        DataSet dsImported = new DataSet();

        try
        {
            string strSql = "sExamination.pImportALLExaminationDataTableDatas";
            // Each DataTable is passed as a table-valued parameter typed by the named user-defined
            // table type in sExamination. SQL Server matches the table's columns to that type by
            // position, so each table must have the type's columns in the same order and with
            // compatible types. Only maintypeid, str and UserId go as ordinary parameters, and
            // there is no IsTemplateReview equivalent.
            dsImported = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, 3000, [
            clConnObj.GetSqlParamDt("@rExaminationDt", dtExamination, "[sExamination].[ExaminationList]"),
            clConnObj.GetSqlParamDt("@rVitalDt", dtVitals, "[sExamination].[VitalList]"),
            clConnObj.GetSqlParamDt("@rDiseaseDt", dtDiseases, "[sExamination].[DiseaseList]"),
            clConnObj.GetSqlParamDt("@rHabitDt", dtHabits, "[sExamination].[HabitList]"),
            clConnObj.GetSqlParamDt("@rHistoryDt", dtHistory, "[sExamination].[HistoryList]"),
            clConnObj.GetSqlParamDt("@rDiagnosisDt", dtDiagnosis, "[sExamination].[DiagnosisList]"),
            clConnObj.GetSqlParamDt("@rTestDt", dtTests, "[sExamination].[TestList]"),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, maintypeid.ToString()),
            clConnObj.GetSqlParam("@rstr", SqlDbType.VarChar, str),
            clConnObj.GetSqlParamDt("@rGeneralDt", dtGeneral, "[sExamination].[GeneralList]"),
            clConnObj.GetSqlParamDt("@rPulmonaryDt", dtPulmonary, "[sExamination].[PulmonaryList]"),
            clConnObj.GetSqlParamDt("@rAudiometryDt", dtAudiometry, "[sExamination].[AudiometryList]"),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
            ]);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // Null marks failure here as well, matching the other DataSet imports.
            return null;
        }
        return dsImported;
    }


    #region GetScreenValidationList
    /// <summary>
    /// GetScreenValidationList
    /// </summary>
    /// <param name="ScreenId">ScreenId</param>
    /// <param name="OrgId">OrgId</param>
    /// <returns></returns>
    public async Task<DataSet> GetScreenValidationList(int ScreenId, int OrgId)
    {
        // Starts as null, so a logged exception leaves null as the result rather than an empty
        // DataSet.
        DataSet ds = null;

        string strSql = "sSecurity.pGetScreenValidationList";
        try
        {
            // Unlike the other calls in this class, the ids are passed as ints rather than
            // strings. The screen id also uses the name @ScreenId, without the r prefix found on
            // the other parameter names.
            ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@ScreenId", SqlDbType.Int, ScreenId),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return ds;
    }
    #endregion
}
