/*
 * Declares a remark record in the global namespace, with creation time, creator, a string IsActive
 * flag and two mobile fields.
 */
using System;
using LordeFen.Core.Framework.UtilityBE;

public class IntimationRemarkModel
{
  public long Id { get; set; }
  public string Remark { get; set; }
  public DateTime CreatedDateTime { get; set; }
  public long CreatedUserId { get; set; }
  public string IsActive { get; set; }
  public string OracleMobile { get; set; }
  public string ApiMobile { get; set; }

    public IntimationRemarkModel()
    {
    }
}
