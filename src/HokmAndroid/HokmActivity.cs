/*
 * Base class for the app's screens. It gives each instance a sequential Code, marks itself as
 * UI.activeActivity on resume, and logs every lifecycle step through Hokm.Log along with the
 * activity title.
 */
using Android.App;

namespace HokmAndroid
{
    [Activity(Label = "حکم آنلاین", Icon = "@drawable/icon")]			
    public abstract class HokmActivity : Activity, IHokmActivity
    {
        public int Code
        {
            get
            {
                return this._Code;
            }
            set
            {
                this._Code = value;
            }
        }

        /// <summary>
        /// Taken from the static counter when the instance is constructed, so instances get 0, 1, 2
        /// in creation order.
        /// </summary>
        private int _Code = CodeCounter++;
        public static int CodeCounter = 0;

        protected override void OnResume()
        {
            // Set on every resume, so UI always addresses the screen in front.
            UI.activeActivity = this;
            base.OnResume();
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            Hokm.Log = "Creating Activity:" + Title;
            base.OnCreate(savedInstanceState);
        }

        protected override void OnStart()
        {
            Hokm.Log = "Starting Activity:" + Title;
            base.OnStart();
        }
        protected override void OnPause()
        {
            Hokm.Log = "Pausing Activity:" + Title;
            base.OnPause();
        }
        protected override void OnDestroy()
        {
            Hokm.Log = "Destroying Acitivity:" + Title;
            base.OnDestroy();
        }
        protected override void OnRestart()
        {
            Hokm.Log = "Restarting Activity:" + Title;
            base.OnRestart();
        }
        protected override void OnStop()
        {
            Hokm.Log = "Stoping Activity:" + Title;
            base.OnStop();
        }
    }
}
