/*
 * Acts as a Swagger operation filter. It documents three required request headers on every
 * operation. When an action binds no model-backed parameter, it also adds a free-text request
 * body, and the hint text depends on whether an authorization attribute marks the request as
 * encrypted. Any exception raised along the way is logged and swallowed, so a failure leaves the
 * operation partly described instead of stopping document generation.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.OpenApi.Any;
using Microsoft.OpenApi.Models;
using Serilog;
using Swashbuckle.AspNetCore.SwaggerGen;
using System;
using System.Collections.Generic;
using System.Linq;


namespace LordeFen.Portal.Portal.Entity
{

    public class AddRequiredHeaderParameter : IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            try
            {

                // Parameters can be null for operations that declare no parameters, and creating
                // the list lets the header entries below be added.
                if (operation.Parameters == null)
                {
                    operation.Parameters = new List<OpenApiParameter>();
                }

                operation.Parameters.Add(new OpenApiParameter
                {
                    Name = "AuthenticationKey",
                    In = ParameterLocation.Header,
                    Description = "Authentication Key",
                    Required = true
                });
                operation.Parameters.Add(new OpenApiParameter
                {
                    Name = "OrgId",
                    In = ParameterLocation.Header,
                    Description = "OrgId",
                    Required = true
                });
                operation.Parameters.Add(new OpenApiParameter
                {
                    Name = "RoleId",
                    In = ParameterLocation.Header,
                    Description = "RoleId",
                    Required = true
                });

                // Gathers authorize attributes from both the controller class and the action.
                // Attribute.TypeId defaults to the attribute's type, so this keeps attribute types
                // whose name contains DecryptAPIRequest, and a non-empty result selects the
                // encrypted-data hint below.
                var Auth = context.MethodInfo.DeclaringType.GetCustomAttributes(true).Union(context.MethodInfo.GetCustomAttributes(true)).OfType<AuthorizeAttribute>().ToList().Where(item => item.TypeId.ToString().Contains("DecryptAPIRequest")).ToList();

                // Only parameter descriptions that carry model metadata count as bound parameters.
                // If none remain, the operation is given the documented text body instead.
                var ParameterCheck = context.ApiDescription.ParameterDescriptions.Where(e => e.ModelMetadata != null).ToList();

                if (ParameterCheck == null || ParameterCheck.Count == 0)
                {
                    operation.RequestBody = new OpenApiRequestBody
                    {
                        UnresolvedReference = true,
                        Required = false,
                        Description = Auth != null && Auth.Count > 0 ? "Enter encrypted json data e.g.\"FUMVyDe+SWsjRzMWfSItBAOaPKIutHaGXh6sY0cOyQ4=\"" : "Enter json data e.g.{ Username: \"test\", Password: \"123456\", orgid: 8888}"
                    };

                    // The body is described as a plain string schema under application/text, so
                    // the Swagger UI offers a raw text box.
                    operation.RequestBody.Content.Add("application/text", new OpenApiMediaType
                    {
                        Schema = new OpenApiSchema { Type = "string", Format = "text" }
                    });
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }


        }



    }

}
