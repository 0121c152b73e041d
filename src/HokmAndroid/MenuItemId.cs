/*
 * Ids for menu items. The values count up from 0 with two jumps, so they are not all consecutive.
 */
namespace HokmAndroid
{
    public enum MenuItemId
    {
        TuRaftaneDast,
        ReportSlur,
        AskPasNeshastan,
        AskFinishGame,
        /// <summary>
        /// The explicit value skips 4, so no member has the value 4, and casting 4 to this enum
        /// gives an unnamed value.
        /// </summary>
        Setting = 5,
        /// <summary>
        /// This skips 6. The members after it count up one by one from 8 to SubMenu at 45.
        /// </summary>
        EditProfile = 7,
        BuyPincode,
        Ticket,
        ContactUs,
        FaceBook,
        Forum,
        Statistics,
        FaceGame,
        ViewProfile,
        InviteToRoom,
        AskWatchHerRoom,
        AddToFriendList,
        ReportInfraction,
        SendOfflineMessage,
        PersonalChat,
        KickFromRoom,
        Rules,
        Help,
        About,
        HokmSite,
        FriendList,
        ShowAllMyOfflineMessages,
        ChatRoom,
        SendOfflineMessageWithTag,
        Gozineha,
        OnlineUsersList,
        PersonalChatList,
        BlackList,
        ModeratorTools,
        SeassinLeague,
        SocialNetworks,
        HelpToVIP,
        MyProfile,
        RoomsThatICanJoin,
        MyFriendsRoom,
        AllRooms,
        AddToBlackList,
        FreeLazem,
        SubMenu,
    }
}
