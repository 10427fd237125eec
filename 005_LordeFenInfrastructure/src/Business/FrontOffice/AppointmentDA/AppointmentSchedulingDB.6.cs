using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Core;
using LordeFen.Core.Interfaces;
using LordeFen.Infrastructure.Common;
using RestSharp;
using Serilog;
using static LordeFen.Core.Common.Enums;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
    }
}
