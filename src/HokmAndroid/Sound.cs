/*
 * Plays the app's sound cues and vibrations. Intialize creates one MediaPlayer per cue from raw
 * resources on the login activity and must run before Play. Play maps each HokmSound value to its
 * player. The Enable and EnableVibration switches silence all sounds or all vibration.
 */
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
        /// <summary>
        /// Each value maps to its own player in the fields below.
        /// </summary>
        public enum HokmSound { GameChat, LabiChat, RoomUsersAndRules, Card, Invention, Emotion, Shock, Ask, Buzz, PersonalMessage, Ding }
        static MediaPlayer gameChat, labiChat, roomUsersAndRules, card, invention, emotion, personalMessage,shock,ask,buzz, Ding;
        static bool _EnableVibration = true;
        public static bool EnableVibration { get { return _EnableVibration; } set { _EnableVibration = value; } }
        static bool _Enable = true;
        public static bool Enable { get { return _Enable; } set { _Enable = value; } }
        public static void Intialize()
        {
            gameChat = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.gamechat);
            labiChat = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.labichat);
            roomUsersAndRules = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.roomusersandrules);
            card = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.card);
            invention = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.invention);
            emotion = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.emotion);
            personalMessage = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.personal);

            Ding = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.ding);
            shock = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.shock);
            ask = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.ask);
            buzz = MediaPlayer.Create(UI.actLoginActivity, Resource.Raw.buzz);
        }
        public static void Play(HokmSound hs)
        {
            // When sound is disabled, nothing plays and no player is touched.
            if (!Enable)
                return;
            // Any exception is swallowed, including one from a player left null when
            // MediaPlayer.Create failed, so a missing cue never reaches the caller.
            try
            {
                switch (hs)
                {
                    case HokmSound.GameChat:
                        gameChat.Start();
                        break;
                    case HokmSound.LabiChat:
                        labiChat.Start();
                        break;
                    case HokmSound.RoomUsersAndRules:
                        roomUsersAndRules.Start();
                        break;
                    case HokmSound.Card:
                        card.Start();
                        break;
                    case HokmSound.Invention:
                        invention.Start();
                        break;
                    case HokmSound.Emotion:
                        emotion.Start();
                        break;
                    case HokmSound.PersonalMessage:
                        personalMessage.Start();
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

        /// <summary>
        /// The pattern alternates wait and vibrate durations in ms, and -1 plays it once without
        /// repeating.
        /// </summary>
        public static void Vibrate(long[] pattern)
        {
            if (!EnableVibration)
                return;
            var vibrator = (Vibrator)UI.actLoginActivity.BaseContext.GetSystemService(Context.VibratorService);
            vibrator.Vibrate(pattern, -1);
        }
    }
}
