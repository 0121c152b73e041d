/*
 * Screen listing offline messages. Its list view is bound to the adapter held in
 * Hokm.OfflineMessages.
 */
using Android.Widget;
using Android.OS;
using Android.App;

namespace HokmAndroid
{
    [Activity(Icon = "@drawable/inviteonly", Label = "پیام های آفلاین")]
    public class OfflineMessagesActivity : HokmActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            #region UI Setup
            SetContentView(Resource.Layout.OfflineMessages);
            // The list shows whatever the shared Hokm.OfflineMessages adapter contains.
            FindViewById<ListView>(Resource.Id.lstOfflineMessages).Adapter=
                Hokm.OfflineMessages;
            #endregion

        }
    }
}
