/*
 * Holds no state or behaviour: the constructor accepts connection options and discards them.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class CsrBenefiterMasterPopupDB
    {
        public CsrBenefiterMasterPopupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
        }
    }
}
