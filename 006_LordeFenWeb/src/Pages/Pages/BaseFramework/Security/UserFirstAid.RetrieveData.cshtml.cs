/*
 * Page-model handlers for a security form: a GET handler that returns a browser-check partial, and
 * a POST handler that loads a record through the API and decides which form actions are enabled.
 * The POST path decodes the request object, validates its form code, posts to the API function
 * with NextFunction "RetrieveData", and then sets controls on a FormTranslator according to which
 * tables of the returned DataSet have rows. The translator state is serialized, encoded and
 * returned with the DataSet as an anonymous object. Rejected input, model-state errors and
 * exceptions raised inside the try return success false with an encoded error.
 */
#pragma warning disable 1591

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Text;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using Microsoft.IdentityModel.Tokens;
    using System.Data;
    using LordeFen.Web;
    using LordeFen.Core;

    public partial class UserFirstAidModel : MasterPageModel
    {
        /// <summary>
        /// Without a user session, this returns the shared message modal with the
        /// "Navigation"/"SessionInvalid" keys instead of the browser check partial.
        /// </summary>
        public async Task<IActionResult> OnGetCheckBrowser()
        {
            if (base.UserSession == null)
                return Partial("~/Pages/Shared/MasterViewPage/_MessageModal.cshtml", new MessageModalModel("Navigation", "SessionInvalid", ""));

            return Partial("~/Pages/Shared/MasterViewPage/_BrowserVersionCheck.cshtml");
        }

        public async Task<object> OnPostRetrieveData([FromForm] string reqObj, [FromForm] string dt)
        {
            FormTranslator formTranslator = new FormTranslator(base.UserSession.Language, "Common.Form.Security");
            FormController formController = new FormController(this, base.UserSession, formTranslator);
            // The request object is decoded only when dt is "c"; any other dt leaves Obj null,
            // which sends the request to the final error branch. Obj is dynamic, so FormCode,
            // SortGrid, dt and FormAction are resolved at runtime.
            dynamic Obj = dt == "c" ? Caller.GetObject(Decoder.Decode(reqObj)) : null;
            DataSet SelectRecordsDS = null;

            // The && short-circuits, so form validation is never called with a null object.
            if (Obj != null && ValidationHelper.SelectRecordFormValidation(formController, Obj.FormCode))
            {


                try
                {
                    if (ModelState.IsValid)
                    {
                        // QueryType is taken from the decoded object's own dt member, not from the
                        // dt form field that selected decoding. The record key comes from
                        // GetValue("Code").
                        SelectRecordsDS = await Caller.HttpPost<DataSet>(base.UserSession, base.APIFunction, new 
                        {
                            NextFunction = "RetrieveData",
                            FormCode = Obj.FormCode,
                            sortGridby = Obj.SortGrid,
                            QueryType = Obj.dt,
                            Code = GetValue("Code")                       
                        });


                        // Rows in "Table" mean a record was found, so the record actions are
                        // enabled, Cancel stays off and the Record.Code control is set. Otherwise
                        // only Add remains enabled.
                        if (CommonFunctions.IsDataSetRowsCountMoreThanZero(SelectRecordsDS, "Table"))
                        {
                            formTranslator.setFormControl("ActionList", "Add", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Add", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Edit", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Delete", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Save", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Cancel", FormTranslator.Operator.Set, false);
                            formTranslator.setFormControl("ActionList", "Reschedule", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Duplicate", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("Record", "Code", FormTranslator.Operator.Set, true);
                        }
                        else
                        {
                            formTranslator.setFormControl("ActionList", "Add", FormTranslator.Operator.Set, true);
                            formTranslator.setFormControl("ActionList", "Edit", FormTranslator.Operator.Set, false);
                            formTranslator.setFormControl("ActionList", "Delete", FormTranslator.Operator.Set, false);
                            formTranslator.setFormControl("ActionList", "Save", FormTranslator.Operator.Set, false);
                            formTranslator.setFormControl("ActionList", "Cancel", FormTranslator.Operator.Set, false);
                            formTranslator.setFormControl("ActionList", "Reschedule", FormTranslator.Operator.Set, false);
                            formTranslator.setFormControl("ActionList", "Duplicate", FormTranslator.Operator.Set, false);
                        }


                       

                        // ReceiveCertificate depends only on whether "Table3" has rows,
                        // independent of the main table check above.
                        if (CommonFunctions.IsDataSetRowsCountMoreThanZero(SelectRecordsDS, "Table3") == true)
                        {
                            formTranslator.setFormControl("Record", "ReceiveCertificate", FormTranslator.Operator.Set, true);
                        }
                        else
                        {
                            formTranslator.setFormControl("Record", "ReceiveCertificate", FormTranslator.Operator.Set, false);
                        }


                        if (ModelState.IsValid)
                        {
                            // showRecordMovement is true only when the decoded FormAction is "e".
                            // viewState carries the whole translator state as encoded JSON, so the
                            // client can apply the control settings made above.
                            return new
                            {
                                success = true,
                                responseText = "",
                                showRecordMovement = Obj.FormAction == "e",
                                viewState = Encoder.Encode(formTranslator.TranslateAllToJson()),
                                SelectRecordsDS = SelectRecordsDS,
                            };
                        }
                        else
                        {
                            // The error text is built from the current model state and returned
                            // twice: once raw in responseText and once encoded in error.
                            var ex = new Exception(GenerateModelStateError());
                            return new
                            {
                                success = false,
                                responseText = ex.Message,
                                error = Encoder.Encode(ErrorHelper.ErrorMsg(ex)),
                            };
                        }
                    }
                    else
                    {
                        var ex = new Exception(GenerateModelStateError());
                        return new
                        {
                            success = false,
                            responseText = ex.Message,
                            error = Encoder.Encode(ErrorHelper.ErrorMsg(ex)),
                        };
                    }
                }
                catch (Exception ex)
                {
                    // This catches exceptions from the API call, the DataSet checks and the
                    // translator updates, and returns them in the same shape as the validation
                    // errors.
                    return new
                    {
                        success = false,
                        responseText = ex.Message,
                        error = Encoder.Encode(ErrorHelper.ErrorMsg(ex)),
                    };
                }
            }
            else
            {
                // Reached when dt is not "c", when decoding yields null, or when the form
                // validation rejects the form code. The message still comes from the model state.
                var ex = new Exception(GenerateModelStateError());
                return new
                {
                    success = false,
                    responseText = ex.Message,
                    error = Encoder.Encode(ErrorHelper.ErrorMsg(ex)),
                };
            }
        }
    }
}

#pragma warning restore 1591
