/*
 * Holiday record with its type, date, name, reason and code; IsObsolete is a bool but IsInactive
 * is a string.
 */
using System;

namespace LordeFen.Core.Application.MasterBE;

public class HolidayMaster
{
    public int HolidayTypeID { get; set; }
    public string HolidayTypeDescription { get; set; }
    public string Code { get; set; }
    public int HolidayID { get; set; }
    public DateTime HolidayDate { get; set; }
    public string HolidayName { get; set; }
    public string HolidayReason { get; set; }
    public bool IsObsolete { get; set; }
    public string IsInactive { get; set; }
    public long UpdatedBy { get; set; }
}
