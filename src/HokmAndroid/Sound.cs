using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace HokmAndroid
{
    public class Sound
    {
        public enum HokmSound { GameChat, LabiChat, RoomUsersAndRules, Card, Invention, Emotion, Shock, Ask, Buzz, PersonalMessage, Ding }
        static MediaPlayer v1, v2, v3, v4, v5, v6, v7,shock,ask,buzz, Ding;
        static bool _EnableVibration = true;
        public static bool EnableVibration { get { return _EnableVibration; } set { _EnableVibration = value; } }
        static bool _Enable = true;
        public static bool Enable { get { return _Enable; } set { _Enable = value; } }
        public static void Intialize()
        {
            v1 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.gamechat);
            v2 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.labichat);
            v3 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.roomusersandrules);
            v4 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.card);
            v5 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.invention);
            v6 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.emotion);
            v7 = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.personal);

            Ding = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.ding);
            shock = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.shock);
            ask = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.ask);
            buzz = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.buzz);
        }
        public static void Play(HokmSound hs)
        {
            if (!Enable)
                return;
            try
            {
                switch (hs)
                {
                    case HokmSound.GameChat:
                        v1.Start();
                        break;
                    case HokmSound.LabiChat:
                        v2.Start();
                        break;
                    case HokmSound.RoomUsersAndRules:
                        v3.Start();
                        break;
                    case HokmSound.Card:
                        v4.Start();
                        break;
                    case HokmSound.Invention:
                        v5.Start();
                        break;
                    case HokmSound.Emotion:
                        v6.Start();
                        break;
                    case HokmSound.PersonalMessage:
                        v7.Start();
                        break;
                    case HokmSound.Shock:
                        shock.Start();
                        break;
                    case HokmSound.Ask:
                        ask.Start();
                        break;
                    case HokmSound.Buzz:
                        buzz.Start();
                        break;
                    case HokmSound.Ding:
                        Ding.Start();
                        break;
                }
            }catch { }
        }

        public static void Vibrate(long[] pattern)
        {
            if (!EnableVibration)
                return;
            var vibrator = (Vibrator)UI.actLoginActivity.BaseContext.GetSystemService(Context.VibratorService);
            vibrator.Vibrate(pattern, -1);
        }
    }
}
