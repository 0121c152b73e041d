/*
 * Checks the sign-up path from the logged-out screen: the help links, the mobile number check, the
 * username check and the SMS the app composes. A second fact checks that each bad form entry
 * raises its own alert. Events are matched from a count taken before the actions, so earlier
 * events cannot satisfy a check.
 */
using Android;
using Xunit;

namespace HokmAndroid.Tests
{
    public class SignUpTests
    {
        /// <summary>
        /// Each link event is this prefix plus a page id, 25 for forgotten password and 17 for
        /// aborting verification.
        /// </summary>
        const string Links = "open link http://links.example/counter.aspx?id=";

        static void Form(string user, string password, string repeat, string nick, string age)
        {
            // Fills the five text fields in form order and submits; the sex spinner is set
            // separately.
            App.Do("type txtUsername " + user, "type txtPassword " + password, "type txtRePassword " + repeat, "type txtNickName " + nick, "type txtAge " + age, "tap btnSignUp");
        }

        [Fact] // job 4: sign up
        public void SignUpChecksMobileAndUserNameThenComposesTheSms()
        {
            LoginTests.LoggedOut();
            var n = Device.Events.Count;
            App.Do("tap btnForgotPassword");
            Assert.True(App.Event(Links + "25", n));
            App.Do("tap btnSignUp");
            App.Until(() => App.Shows("VerifyMobileActivity"));
            App.Do("tap btnAbort");
            Assert.True(App.Event(Links + "17", n));
            App.Do("type edtMobileNo 09121111111", "tap btnEnterNow");
            // A number that is already registered is turned away with an alert before the form
            // opens.
            App.Until(() => App.DialogMessage?.StartsWith("ثبت نام با این شماره همراه قبلا انجام شده است") == true);
            App.Do("ok", "type edtMobileNo 09125555555", "tap btnEnterNow");
            App.Until(() => App.Shows("SignUpActivity"));
            // The spinner choice ends up as the last field of the SMS.
            App.Do("select spnSex 1");
            Form("sara", "pass", "pass", "Mina", "20");
            App.Until(() => App.DialogMessage == "این نام کاربری قبلا استفاده شده است. لطفا نام کاربری دیگری را انتخاب کنید");
            // Only the username is replaced; the other fields keep what Form typed.
            App.Do("ok", "type txtUsername mina", "tap btnSignUp");
            // The SMS joins signup, username, password, nickname, age and sex with '!', which is
            // why '!' is refused in the password and nickname.
            App.Until(() => App.Event("sms compose to +100000000000: signup!mina!pass!Mina!20!زن", n));
        }

        [Fact] // each failing check of the sign-up form gives its own alert, before any look-up
        public void EachFailingFormCheckGivesItsAlert()
        {
            LoginTests.LoggedOut();
            App.Do("tap btnSignUp", "type edtMobileNo 09125555555", "tap btnEnterNow");
            App.Until(() => App.Shows("SignUpActivity"));
            // Each row holds username, password, repeat, nickname and age, then the expected
            // alert. Examples: an empty username fails the completeness check, "1234" the letters
            // rule, age 4 the 5 to 130 range, and "pasS" against "pass" shows that the repeat is
            // compared case-sensitively.
            var cases = new[]
            {
                new[] { "", "pass", "pass", "Mina", "20", "لطفا تمام موارد را تکمیل کنید" },
                new[] { "mi na", "pass", "pass", "Mina", "20", "نام کاربری فقط می تواند شامل حروف انگلیسی و اعداد و کاراکترهای ( . , - , _ ) باشد - استفاده از کاراکتر فاصله نیز مجاز نیست" },
                new[] { "min", "pass", "pass", "Mina", "20", "نام کاربری حداقل باید 4 حرف باشد" },
                new[] { "mina", "pa'ss", "pa'ss", "Mina", "20", "گذرواژه  نمی تواند شامل کاراکتر ' باشد" },
                new[] { "1234", "pass", "pass", "Mina", "20", "نام کاربری باید فقط شامل کاراکتر های انگلیسی باشد" },
                new[] { "mina", "pas", "pas", "Mina", "20", "گذرواژه حداقل باید 4 حرف باشد" },
                new[] { "mina", "pass", "pass", "...", "20", "نمی توانید از این نام مستعار استفاده کنید" },
                new[] { "mina", "pass", "pass", "Mina", "4", "لطفا سن را به صورت عددی بین 5 تا 130 وارد کنید" },
                new[] { "mina", "pa!ss", "pa!ss", "Mina", "20", "گذرواژه نمی تواند شامل ! باشد" },
                new[] { "mina", "pass", "pass", "Mi!na", "20", "نام مستعار نمی تواند شامل ! باشد" },
                new[] { "mina", "pass", "pasS", "Mina", "20", "گذرواژه های وارد شده با یکدیگر یکسان نیست" },
            };
            foreach (var c in cases)
            {
                Form(c[0], c[1], c[2], c[3], c[4]);
                // No App.Until here, so the alert must already be showing when Form returns.
                Assert.Equal(c[5], App.DialogMessage);
                App.Do("ok");
            }
        }
    }
}
