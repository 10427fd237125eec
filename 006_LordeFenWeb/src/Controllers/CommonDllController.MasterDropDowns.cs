/*
 * Serves the POST endpoints that supply master lists for drop-downs. Each action awaits a loader
 * on _commonFunctionObj and, where needed, copies the loader's Value/Text items into CommonIDTitle
 * pairs. It serializes the list to JSON with Newtonsoft, passes that string through
 * Common.EncryptAPIData_unicode and puts the result in CommonDataOut.Data. StatusCode and
 * StatusMessage report the outcome: 1 with "Success" when data is returned, 0 for an empty list or
 * for a failure caught by the action, and -101 for an empty doctor list. Exceptions thrown inside
 * each try block are logged through Serilog and replaced by a generic "Please try again" reply.
 * Two actions read their filter values from a JSON object in the raw request body rather than from
 * bound parameters.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDllController : ControllerBase
    {
        /// <summary>
        /// Returns the location list with int ids exactly as the loader gives it, with no empty
        /// check. An empty list still gets StatusCode 1, and Data then holds the serialized "[]"
        /// passed through Common.EncryptAPIData_unicode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllLocationMasterDropDownLists()
        {
            // Only a typed holder: the loader's result replaces it before it is used, so its
            // initial empty contents never reach the reply.
            List<CommonIDTitle<int, string>> list = new List<CommonIDTitle<int, string>>();

            try
            {
                var data = await _commonFunctionObj.LoadAllLocationMasterDropDownLists();
                list = data;

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached only when the try block threw, so Data stays unset and the caller sees
            // StatusCode 0 with a retry message.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Reshapes the company master items into Id/Title pairs with string ids before
        /// serializing. Most actions below repeat this same loop and three-way status logic with a
        /// different loader.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetLoadCompanyMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                // If the loader returns null, the foreach below throws NullReferenceException. The
                // catch then answers "Please try again" rather than "No record found!!!".
                var data = await _commonFunctionObj.LoadDropDownsEmployeeCompanyMaster();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    // Value becomes Id and Text becomes Title, so the client receives objects with
                    // Id and Title members instead of the loader's own field names.
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                // Every field depends on the same count. With 3 items the reply is Data set, 1,
                // "Success". With 0 items it is Data null, 0, "No record found!!!". StatusCode 0
                // is shared with the failure path, so only StatusMessage separates an empty list
                // from an error.
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Failure reply shared by the catch; Data is left null just as in the empty-list case.
            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Same reshaping and status rules as GetLoadCompanyMaster, fed by LoadDropDownsStatus.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStatusList()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                // The loader's items must expose Value and Text; the loop reads nothing else from
                // them.
                var data = await _commonFunctionObj.LoadDropDownsStatus();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Takes no input and returns string-id pairs. LoadCommonStatusDropDownLists at the end of
        /// this class differs: it filters by a StatusTypeId from the request body and returns int
        /// ids.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCommonStatusDropDown()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var data = await _commonFunctionObj.LoadCommonStatusDropDown();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                // An empty loader result gives Data null and StatusCode 0; a thrown exception
                // gives the same code with "Please try again".
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Blood group list, reshaped into Id/Title string pairs with the shared status rules.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBloodGroupDropDown()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var data = await _commonFunctionObj.LoadBloodGroupDropDown();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                // Data is only serialized when at least one pair was built, so clients must handle
                // a null Data alongside StatusCode 0.
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Department status types, copied from LoadDepartmentStatusTypeDropDown into Id/Title
        /// pairs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDepartmentStatusTypeDropDown()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                // Awaited inside the try, so a failure in the loader is logged and returned as
                // StatusCode 0, not thrown to the client.
                var data = await _commonFunctionObj.LoadDepartmentStatusTypeDropDown();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Company status types, following the same Value-to-Id and Text-to-Title copy and
        /// count-based reply.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCompanyStausTypeDropDown()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                // The loader name is used as it stands; the action and loader names must match
                // exactly for callers that post to this route.
                var data = await _commonFunctionObj.LoadCompanyStausTypeDropDown();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }


        /// <summary>
        /// Calls LoadAllTargetGroup. GetTargetGroupList below produces the same reply shape but
        /// calls a different loader, LoadDropDownsTargetGroupMaster, so the two lists can differ.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllTargetGroup()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var data = await _commonFunctionObj.LoadAllTargetGroup();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                // Empty results yield "No record found!!!" with StatusCode 0 and no Data.
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Employee group master list, reshaped into string Id/Title pairs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllEmployeeGroupMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var data = await _commonFunctionObj.LoadAllEmployeeGroupMaster();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                // Same three outcomes as the other reshaping actions: Success with data, empty
                // with null Data, or the catch reply.
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Grade master list, reshaped into string Id/Title pairs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllGradeMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                // A null loader result makes the foreach throw, and the catch sends StatusCode 0
                // rather than the empty-list message.
                var data = await _commonFunctionObj.LoadAllGradeMaster();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Process type master list, following the shared reshaping pattern.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadProcessTypeMaster()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var data = await _commonFunctionObj.LoadProcessTypeMaster();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                // The Count checks run after the loop, so an empty loader result never reaches
                // Common.EncryptAPIData_unicode.
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Target group list from LoadDropDownsTargetGroupMaster, returned as string Id/Title
        /// pairs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTargetGroupList()
        {
            try
            {
                List<CommonIDTitle<string, string>> List = new List<CommonIDTitle<string, string>>();
                CommonIDTitle<string, string> obj;
                var data = await _commonFunctionObj.LoadDropDownsTargetGroupMaster();
                var dropdownList = data;
                foreach (var item in dropdownList)
                {
                    obj = new CommonIDTitle<string, string>();
                    obj.Id = item.Value;
                    obj.Title = item.Text;
                    List.Add(obj);
                }
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {

                StatusCode = 0,

                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Doctor list with long ids, passed through unchanged. An empty or null result is answered
        /// with -101 "No Data Found" rather than 0, so callers can tell "nothing found" apart from
        /// a caught failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDoctorDropDownLists()
        {
            List<CommonIDTitle<long, string>> List = new List<CommonIDTitle<long, string>>();
            try
            {
                var data = await _commonFunctionObj.LoadDoctorDropDownLists();
                List = data;

                // The null test comes first because Any() on a null list throws
                // ArgumentNullException, which would turn an empty answer into "Please try again".
                if (List == null || !List.Any())
                {
                    return new CommonDataOut()
                    {
                        Data = null,
                        StatusCode = -101,
                        StatusMessage = "No Data Found"
                    };
                }

                // Only non-empty lists reach serialization here, so Data is never the serialized
                // "[]".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Doctor list filtered by store location and organisation, both read from a JSON object in
        /// the request body. For example, the body {"StoreLocationId": 5, "OrgId": 2} calls
        /// MobLoadDoctorDropDownLists(5, 2).
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobLoadDoctorDropDownLists()
        {
            List<CommonIDTitle<long, string>> List = new List<CommonIDTitle<long, string>>();
            try
            {
                Dictionary<String, int> ListParam = new Dictionary<String, int>();

                // The body is read inside the try, so unreadable input is logged and answered with
                // StatusCode 0.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var readTask = await sr.ReadToEndAsync();
                    var param = readTask;
                    // The body must be a flat object whose values are all integers. Any value that
                    // cannot become an int makes deserialization throw, and the catch then replies
                    // "Please try again".
                    ListParam = JsonConvert.DeserializeObject<Dictionary<String, int>>(param.ToString());
                }

                // Convert.ToInt32 on an int returns it unchanged. A missing key throws
                // KeyNotFoundException, which is caught and gives the retry reply.
                int StoreLocationId = Convert.ToInt32(ListParam["StoreLocationId"]);
                int OrgId = Convert.ToInt32(ListParam["OrgId"]);

                var data = await _commonFunctionObj.MobLoadDoctorDropDownLists(StoreLocationId, OrgId);
                List = data;

                // Same empty rule as LoadDoctorDropDownLists: null or no items gives -101 and null
                // Data.
                if (List == null || !List.Any())
                {
                    return new CommonDataOut()
                    {
                        Data = null,
                        StatusCode = -101,
                        StatusMessage = "No Data Found"
                    };
                }

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Test status list with int ids, passed through unchanged with no empty check, so an empty
        /// list still reports StatusCode 1 "Success".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadTestStatusDropDownLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            try
            {
                var data = await _commonFunctionObj.LoadTestStatusDropDownLists();
                List = data;
                // A null loader result is serialized as the JSON text null and still marked
                // Success.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        /// <summary>
        /// Common status list filtered by StatusTypeId, read from a JSON object with integer values
        /// in the request body, such as {"StatusTypeId": 3}. It returns int ids.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadCommonStatusDropDownLists()
        {
            List<CommonIDTitle<int, string>> List = new List<CommonIDTitle<int, string>>();
            Dictionary<String, int> ListParam = new Dictionary<String, int>();

            // The body is read and deserialized before the try. An exception here, such as a
            // non-integer value, escapes the action instead of becoming a StatusCode 0 reply.
            using (StreamReader sr = new StreamReader(Request.Body))
            {
                var readTask = await sr.ReadToEndAsync();
                var param = readTask;
                ListParam = JsonConvert.DeserializeObject<Dictionary<String, int>>(param.ToString());
            }
            try
            {
                // The StatusTypeId lookup happens inside the try, so a body without that key, or
                // one that deserialized to null, is logged and returns "Please try again".
                var data = await _commonFunctionObj.LoadCommonStatusDropDownLists(ListParam["StatusTypeId"]);
                List = data;
                // Unlike the reshaping actions, Data is filled even for an empty list, so
                // StatusCode 0 with "No record found!!!" comes with the serialized "[]". A null
                // result makes List.Count throw, and the catch handles it.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)),
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Reached only from the catch; no Data is sent.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

    }
}
