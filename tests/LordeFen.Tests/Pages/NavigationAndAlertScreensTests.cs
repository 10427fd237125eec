/*
 * Tests two page helpers directly, without the test server: the navigation master's replacement of
 * special characters by tokens, and the notification screen's private check that a path lies
 * inside the organisation's temp folder, which is reached by reflection.
 */
using System.Reflection;
using LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster;
using Xunit;
using SendMobileNotificationModel = LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification.IndexModel;

namespace LordeFen.Tests.Pages
{
    public class NavigationAndAlertScreensTests
    {
        /// <summary>
        /// A navigation-master entry is saved with its special characters as tokens.
        /// </summary>
        [Theory]
        [InlineData("A&B (x)", "A#amp;B #52;x#51;")]
        [InlineData("50%", "50#46;")]
        [InlineData("<a,b>", "#lt;a#43;b#gt;")]
        public void Navigation_master_codes_are_saved_with_special_characters_as_tokens(string text, string saved)
        {
            Assert.Equal(saved, new CommonNavigationMaster(null, null).ReplaceSpecialChar(text));
        }

        /// <summary>
        /// The notification screen touches files only inside the organisation's temp folder.
        /// </summary>
        [Theory]
        [InlineData("Content/1/DiagnosisTemp/F1/a.png", true)]
        [InlineData("Content/1/DiagnosisTemp/../a.png", false)]
        [InlineData("Content/1/DiagnosisTemp2/a.png", false)]
        [InlineData("Content/1/DiagnosisTemp", false)]
        public void Notification_files_must_lie_inside_the_temp_folder(string path, bool inside)
        {
            // IsInsideFolder is private and static, so it is found by reflection; if it were
            // renamed, GetMethod would return null and Invoke would throw.
            var isInsideFolder = typeof(SendMobileNotificationModel).GetMethod("IsInsideFolder", BindingFlags.NonPublic | BindingFlags.Static);
            string root = Path.Combine(Path.GetTempPath(), "pgB");

            // The folder is passed with a trailing slash; the cases show that a sibling sharing
            // its prefix (DiagnosisTemp2), a ".." path leading out, and the folder itself all
            // count as outside.
            Assert.Equal(inside, (bool)isInsideFolder.Invoke(null, new object[] { Path.Combine(root, "Content/1/DiagnosisTemp/"), Path.Combine(root, path) }));
        }
    }
}
