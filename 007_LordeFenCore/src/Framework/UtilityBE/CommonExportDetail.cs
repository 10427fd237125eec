/*
 * Holds one export's details: file, status text and id, user, token, screen, event and creation
 * time. Status and StatusId are stored independently.
 */
using System;

namespace LordeFen.Core.Framework.UtilityBE
{
  public class CommonExportDetail
  {

    public int Id { get; set; }

    public int ExportId { get; set; }

    public string FileName { get; set; }

    public string Status { get; set; }

    public long UserId { get; set; }

    public string Token { get; set; }

    public int StatusId { get; set; }

    public int ScreenId { get; set; }
    
    public string EventName { get; set; }
    
    public int OrgId { get; set; }

    public DateTime CreatedDateTime { get; set; }

  }
}
