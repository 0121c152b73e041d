/*
 * Lists the users present in the chat room from a copy of Hokm.ChatBoxUsers taken in OnCreate, so
 * later changes to that collection show only when the screen is reopened. Tapping a row stores
 * that user's name and opens the context menu. The menu gets items only while a name is stored,
 * and the chosen item acts on that name. It may send a command, open a personal chat, or start a
 * child screen with the name as its "username" extra. Closing the menu clears the name.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Android.Views;
using ShareNameSpace;

namespace HokmAndroid
{
    [Activity(Label = "حاضرین اتاق گفتگو", Icon = "@drawable/icon")]
    public class ChatBoxUsersListActivity : HokmActivity
    {
        /// <summary>
        /// Shared request code for child screens opened from here and from the chat box; no result
        /// from these screens is read.
        /// </summary>
        public const int REQUEST_ALAKI = 100;

        ListView lst;
        ChatBoxUser[] list;
        /// <summary>
        /// Name of the user whose row was tapped, or null when no tap is pending; every menu action
        /// reads it.
        /// </summary>
        string OnCreateContextMenu_Tag;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.chatboxuserslist);
            
            lst = FindViewById<ListView>(Resource.Id.lstOnline);
            // Copying into a fixed array keeps row positions stable, so e.Position in the click
            // handler indexes the same user the adapter shows. ArrayAdapter uses each item's
            // ToString for the row text.
            list = new ChatBoxUser[Hokm.ChatBoxUsers.Count];
            Hokm.ChatBoxUsers.CopyTo(list);
            lst.Adapter = new ArrayAdapter<ChatBoxUser>(this, Android.Resource.Layout.SimpleListItem1, list);
            lst.ItemClick += new System.EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(ChatBoxUsersListActivity_ItemClick);
            // The list must be registered for OpenContextMenu(lst) to show a menu for it.
            RegisterForContextMenu(lst);
        }

        void ChatBoxUsersListActivity_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // The name is stored before the menu opens, because OnCreateContextMenu builds the
            // menu from it.
            OnCreateContextMenu_Tag = list[e.Position].UserName;
            OpenContextMenu(lst);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (OnCreateContextMenu_Tag != null)
            {
                menu.SetHeaderTitle(OnCreateContextMenu_Tag);

                menu.Add(0, (int)MenuItemId.ViewProfile, 0, "مشاهده پروفایل");
                menu.Add(0, (int)MenuItemId.AddToFriendList, 1, "افزودن به لیست دوستان");
                menu.Add(0, (int)MenuItemId.ReportInfraction, 2, "گزارش کاربر");
                menu.Add(0, (int)MenuItemId.SendOfflineMessageWithTag, 3, "ارسال پیام آفلاین");
                menu.Add(0, (int)MenuItemId.InviteToRoom, 4, "دعوت به اتاق");
                menu.Add(0, (int)MenuItemId.PersonalChat, 5, "گفتگوی خصوصی");
                // The moderator item is added only when ShareFunctions grants admin access to the
                // player's group number. It shares order 5 with the personal chat item.
                if (ShareFunctions.HaveAdminAccess(Hokm.GroupNumber))
                    menu.Add(0, (int)MenuItemId.ModeratorTools, 5, "ابزار مدیریت");
            }

            base.OnCreateContextMenu(menu, v, menuInfo);
        }

        public override void OnContextMenuClosed(IMenu menu)
        {
            // The tapped row's name lasts only for its own menu, so a later long press gets none.
            OnCreateContextMenu_Tag = null;
            base.OnContextMenuClosed(menu);
        }

        /// <summary>
        /// The base result is ignored and false is always returned. AskWatchHerRoom and
        /// SendOfflineMessage do nothing, and this menu never adds them.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            base.OnMenuItemSelected(featureId, item);
            MenuItemId menuItemId = (MenuItemId)item.ItemId;
            switch (menuItemId)
            {
                case MenuItemId.PersonalChat:
                    PersonalChatListActivity.CreateNewPersonalChat(OnCreateContextMenu_Tag, "ChatBoxUsers_PersonalChat");
                    break;

                case MenuItemId.ViewProfile:
                    Commands.AskProfile(OnCreateContextMenu_Tag);
                    break;

                // Child screens receive the stored name as the "username" extra and are started
                // with the shared request code.
                case MenuItemId.InviteToRoom:
                    var intent = new Intent(this, typeof(InviteToRoomActivity));
                    intent.PutExtra("username", this.OnCreateContextMenu_Tag);
                    StartActivityForResult(intent, REQUEST_ALAKI);
                    break;

                case MenuItemId.AddToFriendList:
                    Commands.AddFriend(OnCreateContextMenu_Tag);
                    break;
                case MenuItemId.ReportInfraction:
                    var intent2 = new Intent(this, typeof(InfractionReportActivity));
                    intent2.PutExtra("username", OnCreateContextMenu_Tag);
                    StartActivityForResult(intent2, REQUEST_ALAKI);
                    break;

                case MenuItemId.SendOfflineMessageWithTag:
                    var i = new Intent(this, typeof(SendOfflineMessageActivity));
                    i.PutExtra("username", OnCreateContextMenu_Tag);
                    StartActivityForResult(i, REQUEST_ALAKI);
                    break;

                case MenuItemId.ModeratorTools:
                    var i2 = new Intent(this, typeof(ModeratorToolsActivity));
                    i2.PutExtra("username", OnCreateContextMenu_Tag);
                    StartActivityForResult(i2, REQUEST_ALAKI);
                    break;
                case MenuItemId.AskWatchHerRoom:

                    break;
                case MenuItemId.SendOfflineMessage:
                    
                    break;
            }
            return false;
        }

    }
}
