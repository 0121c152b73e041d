/*
 * Tests of the moderator tools form and of the group rules behind admin and VIP access. The form
 * test raises the user to an admin group and puts the previous group back in finally.
 */
using System.Linq;
using Android;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class ModeratorTests
    {
        [Fact] // job 27: moderator tools
        public void ModeratorToolsSendTheCommandWhenAllFieldsAreFilled()
        {
            PeopleTests.OnlineUsers();
            var group = Hokm.GroupNumber;
            // Group 1 has admin access, so the row menu offers the moderator tools.
            Hokm.GroupNumber = 1;
            try
            {
                PeopleTests.UserMenu(0, "ابزار مدیریت");
                App.Until(() => App.Shows("ModeratorToolsActivity") && App.Text("txtToolsUserName") == "sara");
                // The command spinner holds 28 entries.
                Assert.Contains("(0 of 28)", App.Look("spnToolsMCommand"));
                // Every field but the day is filled, so the form asks for all fields.
                App.Do("select spnToolsMCommand 4", "type txtToolsMessage hi", "type txtToolsEllat spam", "type txtToolsMeghdar 10", "type txtToolsMinute 30", "type txtToolsHour 2", "tap btnSubmitTools");
                Assert.Equal("تمام موارد را تکمیل کنید", App.DialogMessage);
                App.Do("ok", "type txtToolsDay x", "tap btnSubmitTools");
                Assert.Equal("در جعبه های عددی عدد صحیح بنویسید", App.DialogMessage);
                // One million is rejected like text, so the number fields have a range as well as
                // a type.
                App.Do("ok", "type txtToolsDay 1000000", "tap btnSubmitTools");
                Assert.Equal("در جعبه های عددی عدد صحیح بنویسید", App.DialogMessage);
                App.Do("ok", "type txtToolsDay 1");
                var sent = App.Sends("DoModeratorCommand", "tap btnSubmitTools");
                // Field order: command number, user, message, reason, then day 1, hour 2, minute
                // 30 and amount 10.
                Assert.Equal("DoModeratorCommand " + (int)ModeratorCommand.BanAccount + " sara hi spam 1 2 30 10", sent);
            }
            finally
            {
                Hokm.GroupNumber = group;
            }
        }

        [Fact] // rule: groups 0-3 are admins; every group but 5 counts as VIP
        public void AdminAccessAndVipFollowTheGroup()
        {
            // Groups 0 to 5: 0 to 3 have admin access, and every group but 5 counts as VIP.
            Assert.Equal(new[] { true, true, true, true, false, false }, Enumerable.Range(0, 6).Select(ShareFunctions.HaveAdminAccess));
            Assert.Equal(new[] { true, true, true, true, true, false }, Enumerable.Range(0, 6).Select(ShareFunctions.IsVip));
        }
    }
}
