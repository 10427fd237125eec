/*
 * Exposes HTTP POST actions on ExaminationController that store and fetch examination data:
 * exposure lists, noise exposure, PPE, participant area, existing and detailed disease, habits,
 * general findings and cardiovascular data. Each action reads the raw request body as JSON with
 * Newtonsoft. The body is turned into either an entity (or a list of entities) or a flat string
 * map holding one key. The action then makes a single awaited call to ExaminationDbClient and
 * serializes what comes back. That text is passed through Common.EncryptAPIData_unicode into
 * CommonDataOut.Data, with StatusCode 1 or 0. Every exception is logged through Serilog and
 * answered with StatusCode 0, "Please try again" and no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Security.Principal;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers;

public partial class ExaminationController : ControllerBase
{
    /// <summary>
    /// The whole body is a JSON array of Exposure items, handed to
    /// ExaminationDbClient.CreateExposurelist in one call. The single long it returns serves as
    /// both the payload and the status.
    /// </summary>
    [HttpPost]
    [ActionName("createExposurelist")]
    public async Task<CommonDataOut> CreateExposurelist()
    {
        try
        {
            List<Exposure> ExposureIn;
            long Return = 0;
            // Disposing the StreamReader also disposes Request.Body, so each action reads the body
            // exactly once. Nothing later in the same request can reread it.
            using (var sr = new StreamReader(Request.Body))
            {
                string json = await sr.ReadToEndAsync();
                // A body holding the literal JSON null deserializes to null rather than to an
                // empty list, and that null is passed on to ExaminationDbClient as it is.
                ExposureIn = JsonConvert.DeserializeObject<List<Exposure>>(json);
            }
            Return = await ExaminationDbClient.CreateExposurelist(ExposureIn);

            // Status follows the returned long. 42 gives StatusCode 1 and "Success", with Data
            // holding the encoded text "42". 0 or any negative value gives StatusCode 0 and "No
            // record found!!!", even on this create call. Data is filled in both cases.
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            // Any failure here, whether unreadable JSON or an exception from the database call, is
            // logged with its stack trace and not rethrown. The client sees only the fallback
            // below.
            Log.Error(ex, ex.Message);

        }
        // Reached only after an exception. Data stays unset, so a caller can tell this outcome
        // from a zero result by the message and the missing Data.
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is a single Exposure object used as the argument to
    /// ExaminationDbClient.GetExposureList. What comes back is a list, not a count.
    /// </summary>
    [HttpPost]
    [ActionName("getExposureList")]
    public async Task<CommonDataOut> GetExposureList()
    {
        Exposure exposure = new Exposure();
        try
        {
            string json;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                exposure = JsonConvert.DeserializeObject<Exposure>(json);
            }
            List<Exposure> exposureList = await ExaminationDbClient.GetExposureList(exposure);
            // Count is read straight off the returned list. A null list throws here and ends in
            // the "Please try again" fallback rather than "No record found!!!". An empty list
            // serializes as [] and gives StatusCode 0.
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)exposureList)), StatusCode = exposureList.Count > 0 ? 1 : 0, StatusMessage = exposureList.Count > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Takes a single ExposureNoise object rather than a list. Otherwise it follows the create
    /// pattern of CreateExposurelist, with status taken from the sign of the returned long.
    /// </summary>
    [HttpPost]
    [ActionName("createExposureNoise")]
    public async Task<CommonDataOut> CreateExposureNoise()
    {
        ExposureNoise exposure = new ExposureNoise();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                exposure = JsonConvert.DeserializeObject<ExposureNoise>(json);
            }
            Return = await ExaminationDbClient.CreateExposureNoise(exposure);
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is an ExposureNoise object passed whole to ExaminationDbClient.GetExposureNoise,
    /// which returns at most one ExposureNoise.
    /// </summary>
    [HttpPost]
    [ActionName("getExposureNoise")]
    public async Task<CommonDataOut> GetExposureNoise()
    {
        ExposureNoise exposure = new ExposureNoise();
        try
        {
            string json;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                exposure = JsonConvert.DeserializeObject<ExposureNoise>(json);
            }
            ExposureNoise exposureRes = null;
            exposureRes = await ExaminationDbClient.GetExposureNoise(exposure);
            // A null result still produces Data, namely the encoded text "null", alongside
            // StatusCode 0. Any non-null object counts as found, whatever its fields hold.
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)exposureRes)), StatusCode = exposureRes != null ? 1 : 0, StatusMessage = exposureRes != null ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Expects a body such as {"ExaminationId":"17"} and returns the long given by
    /// ExaminationDbClient.GetExposurePPE, not a list.
    /// </summary>
    [HttpPost]
    [ActionName("getExposurePPE")]
    public async Task<CommonDataOut> GetExposurePPE()
    {
        try
        {
            string json;
            Dictionary<string, string> Res;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                // With a Dictionary<string,string> target, each value must be a JSON string or
                // primitive; a number such as 17 becomes "17". A nested object or array under any
                // key makes this line throw, which leads to the fallback.
                Res = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            long Result = 0;
            // A missing "ExaminationId" key throws KeyNotFoundException, text such as "abc" throws
            // FormatException, and a value beyond the long range throws OverflowException; all
            // three end in the fallback. A JSON null value arrives as a null string, which
            // Convert.ToInt64 turns into 0.
            Result = await ExaminationDbClient.GetExposurePPE(Convert.ToInt64(Res["ExaminationId"]));
            // Example: a result of 3 gives StatusCode 1 with Data encoding "3". A result of 0
            // gives StatusCode 0 with Data encoding "0".
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Result)), StatusCode = Result > 0 ? 1 : 0, StatusMessage = Result > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }


    /// <summary>
    /// The body is a JSON array of PPEAvailable items written through one
    /// ExaminationDbClient.CreatePPElist call. As with CreateExposurelist, a result of 0 or less is
    /// reported as "No record found!!!".
    /// </summary>
    [HttpPost]
    [ActionName("CreatePPElist")]
    public async Task<CommonDataOut> CreatePPElist()
    {
        try
        {
            List<PPEAvailable> PPE;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                string json = await sr.ReadToEndAsync();
                PPE = JsonConvert.DeserializeObject<List<PPEAvailable>>(json);
            }
            Return = await ExaminationDbClient.CreatePPElist(PPE);

            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is one PPEAvailable object used as the argument for ExaminationDbClient.GetPPEList.
    /// Status comes from the count of the returned list, and a null list ends in the fallback.
    /// </summary>
    [HttpPost]
    [ActionName("getPPEList")]
    public async Task<CommonDataOut> GetPPEList()
    {
        try
        {
            PPEAvailable PPE = new PPEAvailable();
            string json;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                PPE = JsonConvert.DeserializeObject<PPEAvailable>(json);
            }
            List<PPEAvailable> PPEList = await ExaminationDbClient.GetPPEList(PPE);
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)PPEList)), StatusCode = PPEList.Count > 0 ? 1 : 0, StatusMessage = PPEList.Count > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is a single ParticipantArea object. The long from
    /// ExaminationDbClient.CreateParticipantArea decides the status, with values above zero
    /// reported as success.
    /// </summary>
    [HttpPost]
    [ActionName("createParticipantArea")]
    public async Task<CommonDataOut> CreateParticipantArea()
    {
        ParticipantArea Area = new ParticipantArea();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Area = JsonConvert.DeserializeObject<ParticipantArea>(json);
            }
            Return = await ExaminationDbClient.CreateParticipantArea(Area);
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Takes the same Disease shape as CreateDiseaseDetail but writes through
    /// ExaminationDbClient.CreateDiseaseExisting. The two routes differ only in which client method
    /// receives the object.
    /// </summary>
    [HttpPost]
    [ActionName("createDiseaseExisting")]
    public async Task<CommonDataOut> CreateDiseaseExisting()
    {
        Disease Patient = new Disease();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Patient = JsonConvert.DeserializeObject<Disease>(json);
            }
            Return = await ExaminationDbClient.CreateDiseaseExisting(Patient);

            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Looks up the existing-disease record by the "ExaminationId" key of a flat string map, so the
    /// key and number rules of GetExposurePPE apply here too.
    /// </summary>
    [HttpPost]
    [ActionName("getDiseaseExisting")]
    public async Task<CommonDataOut> GetDiseaseExisting()
    {
        try
        {
            string json;
            Dictionary<string, string> Res;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Res = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            Disease? DiseasePatient = null;
            // The returned Disease may be null. The status on the next line tests only for null,
            // not for any field inside the object.
            DiseasePatient = await ExaminationDbClient.GetDiseaseExisting(Convert.ToInt64(Res["ExaminationId"]));
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)DiseasePatient)), StatusCode = DiseasePatient != null ? 1 : 0, StatusMessage = DiseasePatient != null ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Same body and status rules as CreateDiseaseExisting, but the Disease object goes to
    /// ExaminationDbClient.CreateDiseaseDetail.
    /// </summary>
    [HttpPost]
    [ActionName("createDiseaseDetail")]
    public async Task<CommonDataOut> CreateDiseaseDetail()
    {
        Disease Patient = new Disease();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Patient = JsonConvert.DeserializeObject<Disease>(json);
            }
            Return = await ExaminationDbClient.CreateDiseaseDetail(Patient);

            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Reads the same "ExaminationId" key as GetDiseaseExisting and returns a single Disease, this
    /// time from ExaminationDbClient.GetDiseaseDetail.
    /// </summary>
    [HttpPost]
    [ActionName("getDiseaseDetail")]
    public async Task<CommonDataOut> GetDiseaseDetail()
    {
        try
        {
            string json;
            Dictionary<string, string> Res;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Res = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            Disease? DiseasePatient = null;
            DiseasePatient = await ExaminationDbClient.GetDiseaseDetail(Convert.ToInt64(Res["ExaminationId"]));
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)DiseasePatient)), StatusCode = DiseasePatient != null ? 1 : 0, StatusMessage = DiseasePatient != null ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is one Habit object, and the long returned by ExaminationDbClient.CreateHabit
    /// becomes both Data and the status.
    /// </summary>
    [HttpPost]
    [ActionName("createHabit")]
    public async Task<CommonDataOut> CreateHabit()
    {
        Habit Patient = new Habit();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Patient = JsonConvert.DeserializeObject<Habit>(json);
            }
            Return = await ExaminationDbClient.CreateHabit(Patient);

            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// Fetches one Habit by "ExaminationId". A null from the client is reported as "No record
    /// found!!!" with Data encoding "null".
    /// </summary>
    [HttpPost]
    [ActionName("getHabit")]
    public async Task<CommonDataOut> GetHabit()
    {
        try
        {
            string json;
            Dictionary<string, string> Res;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Res = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            Habit? General = null;
            General = await ExaminationDbClient.GetHabit(Convert.ToInt64(Res["ExaminationId"]));
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)General)), StatusCode = General != null ? 1 : 0, StatusMessage = General != null ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }
    /// <summary>
    /// Reads the key "Id", not "ExaminationId". A body that carries only ExaminationId throws
    /// KeyNotFoundException and gets the "Please try again" reply.
    /// </summary>
    [HttpPost]
    [ActionName("getHabitHistoryList")]
    public async Task<CommonDataOut> GetHabitHistoryList()
    {
        try
        {
            string json;
            Dictionary<string, string> Res;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Res = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            // The declared type is whatever ExaminationDbClient.GetHabitHistoryList returns. Only
            // its Count is used before serializing, so a null result ends in the fallback.
            var General = await ExaminationDbClient.GetHabitHistoryList(Convert.ToInt64(Res["Id"]));
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)General)), StatusCode = General.Count > 0 ? 1 : 0, StatusMessage = General.Count > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is one General object. Its long result follows the same status rule as the other
    /// create actions, where only values above zero count as success.
    /// </summary>
    [HttpPost]
    [ActionName("createGeneral")]
    public async Task<CommonDataOut> CreateGeneral()
    {
        General General = new General();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                General = JsonConvert.DeserializeObject<General>(json);
            }
            Return = await ExaminationDbClient.CreateGeneral(General);

            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    [HttpPost]
    [ActionName("getGeneral")]
    public async Task<CommonDataOut> GetGeneral()
    {
        try
        {
            string json;
            Dictionary<string, string> Res;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                Res = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            General? General = null;
            // This lookup uses the key "SourceId", unlike the ExaminationId-keyed actions above.
            // The map must carry that exact key, with the same number rules as GetExposurePPE.
            General = await ExaminationDbClient.GetGeneral(Convert.ToInt64(Res["SourceId"]));
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)General)), StatusCode = General != null ? 1 : 0, StatusMessage = General != null ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }

    /// <summary>
    /// The body is one Cardiovascular object sent to ExaminationDbClient.CreateCardiovascular.
    /// </summary>
    [HttpPost]
    [ActionName("createCardiovascular")]
    public async Task<CommonDataOut> CreateCardiovascular()
    {
        Cardiovascular cardiovascular = new Cardiovascular();
        try
        {
            string json;
            long Return = 0;
            using (var sr = new StreamReader(Request.Body))
            {
                json = await sr.ReadToEndAsync();
                cardiovascular = JsonConvert.DeserializeObject<Cardiovascular>(json);
            }
            Return = await ExaminationDbClient.CreateCardiovascular(cardiovascular);

            // Example: a result of 12 gives StatusCode 1 and "Success". A result of -1 gives
            // StatusCode 0 and "No record found!!!", with Data still encoding "-1".
            return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((object)Return)), StatusCode = Return > 0 ? 1 : 0, StatusMessage = Return > 0 ? "Success" : "No record found!!!" };
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);

        }
        return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
    }
}
