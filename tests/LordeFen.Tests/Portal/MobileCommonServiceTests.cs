/*
 * Checks MobCheckActiveUser against the device id cached under "OrgId_UserId_UniqueKey". It
 * answers "true" only when that cached id equals the request's device. A different device gets
 * "false", and so does an empty cache.
 */
using LazyCache;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal.Portal.Service;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Portal
{
    public class MobileCommonServiceTests
    {
        [Theory]
        [InlineData("phone-1", "phone-1", "true")]
        [InlineData("phone-2", "phone-1", "false")]
        [InlineData("phone-1", null, "false")]
        public async Task Only_the_last_signed_in_device_stays_active(string device, string lastSignedIn, string expected)
        {
            IAppCache cache = new CachingService();
            // The key is built from OrgId 7 and UserId 501 of the ActiveLogin below.
            string key = "7_501_UniqueKey";
            // Clears any value left in the cache by an earlier case before seeding this one.
            cache.Remove(key);
            if (lastSignedIn != null)
            {
                cache.Add(key, lastSignedIn);
            }

            var service = new MobileCommonService(Options.Create(new ConnectionStrings()), new ConfigurationBuilder().Build());

            Assert.Equal(expected, await service.MobCheckActiveUser(new ActiveLogin { OrgId = 7, UserId = 501, UniqueId = device }));
            cache.Remove(key);
        }
    }
}
