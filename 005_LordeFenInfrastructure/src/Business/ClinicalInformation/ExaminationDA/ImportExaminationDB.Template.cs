/*
 * Looks up one examination id by template, employee and store location through a scalar
 * stored-procedure call, and turns any failure into 0.
 */
using System.Data;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

public partial class ImportExaminationDB
{
    /// <summary>
    /// The examination of the employee that the template names at the store location; 0 when none.
    /// </summary>
    public int GetExaminationDetailsBasedOnExteranlParameters(int templateId, int employeeId, int storeLocationId)
    {
        try
        {
            string value = clConnObj.ExecuteSQLScalar("[sExamination].[pGetExaminationDetailsBasedOnExteranlParameters]",
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, templateId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, employeeId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()));
            // A null, empty or non-numeric reply fails the parse and gives 0, the same value as
            // "no examination"; for example, "42" yields 42 and "" yields 0.
            return int.TryParse(value, out int id) ? id : 0;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            return 0;
        }
    }
}
