using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using RestSharp;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public partial class AppointmentSchedulingDB
    {
    }
}
