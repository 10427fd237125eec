using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Core.Common
{
    public partial class Common
    {
        /// <summary>
        /// The "Saftey" connection string, whatever the user's organisation, as MasterPageModel.getconnectionstringSaftey reads it.
        /// </summary>
        public static IOptions<ConnectionStrings> GetConnectionStringSaftey(IConfiguration configuration)
        {
            return Options.Create(new ConnectionStrings { DefaultConnection = configuration["ConnectionStrings:Saftey"] });
        }
    }
}
