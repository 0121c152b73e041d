/*
 * Defines three enums of integer command codes with explicit values. Gaps in the numbering are
 * intentional, so a member's number cannot be inferred from its position. No enum here has a
 * member with value 0, so the default value of each enum type matches no named member.
 */
using System.Collections.Concurrent;
namespace ShareNameSpace {
    /// <summary>
    /// All explicit values are distinct. Adding a member with an explicit value of 170 or more
    /// would collide with the implicitly numbered members at the end.
    /// </summary>
    public enum ServerCommand {
        SignUpFailed=1,
        LoginSuccessfull=2,
        NewVersionAvailableAndCantContinue=4,
        NewVersionAvailable=5,
        LoginFailed=6,
        JoinFailed=8,
        JoinToRoom=9,
        KickFromRoom=11,
        KickFromGame=13,
        UAreHost=14,
        ClearChatBox=17,
        TuRaftaneDast=18,
        MessageInRoom=19,
        AnjameHarekat=20,
        AddUserToChatBox=101,
        RemoveUserFromChatBox=102,
        MessageFromServer=105,
        ReadyStates=107,
        RoomList=108,
        MessageInChatBox=109,
        SendRoomUsersAndRules=110,
        OnlineUsersList=111,
        Emotion=113,
        OfflineMessages=114,
        OpenUrl=115,
        InviteToRoom=116,
        ProfileInformation=117,
        MainTabligh=118,
        RunFile=119,
        ClientInto=120,
        ClearRoomList=121,
        ClearOnlineUsersList=122,
        FriendsList=123,
        YouAreNotVIP=124,
        Hakem=125,
        YourCards=126,
        RoomScores=127,
        Cards5=128,
        Hokm=129,
        OpenForm1=131,
        OpenStartGameForm=132,
        StartGame=133,
        Test=134,
        ClearChatBoxUsers=136,
        ChatBoxList=137,
        Ding=138,
        ShowTahDast=139,
        ProcessScores=140,
        Log=141,
        ClearChatRoomList=142,
        CloseApplication=143,
        KickFromChatRoom=144,
        JoinWatch=145,
        ShowBallon=146,
        IAmOnline=149,
        DLFile=150,
        ClearFriendsList=151,
        InfractionReport=152,
        StopReturnTimer=153,
        StartReturnTimer=154,
        PersonalMessage=155,
        BlackList=156,
        ClearBlackList=157,
        GoOnMice=158,
        GoOffMic=159,
        VoicePacket=160,
        OpenUrlInHokmBrowser=161,
        ShowToast=162,
        MicTextInBox=163,
        ProcessScoresWithString=164,
        AvatarUrl=165,
        YouAreNotVIPWithString=166,
        YouAreNotVIPWithStringAndWhere=167,
        QA=168,
        UserCanEarnFreeLazemByWatchingRewardedAds=169,
        /// <summary>
        /// From here on, members have no explicit value, so each one is the previous value plus
        /// one. GiveIt is 170, LostIt is 171, and so on up to FighterLevel at 180. Inserting or
        /// reordering a member in this run shifts the numbers of every member after it.
        /// </summary>
        GiveIt,
        LostIt,
        TakeIt,
        Timer,
        PleaseWait,
        BirouKon,
        MabCount,
        Money,
        NewGame,
        ChatLevel,
        FighterLevel

    }
    /// <summary>
    /// Values 6 and 16 through 25 are unassigned. CancelPlayingGamaBan (14) is the only cancel code
    /// without a matching ban code.
    /// </summary>
    public enum ModeratorCommand {
        BanAccount = 1,
        BanFromChatBox=2,
        BanSerial=3,
        BanIp=4,
        BanSerialForATime = 5,
        BanAcountForATime = 7,
        BanPlayingForATime=8,
        DecreaseScore=9,
        CancelAcountBan=10,
        CancelChatBoxBan=11,
        CancelSerialBan=12,
        CancelIpBan=13,
        CancelPlayingGamaBan=14,
        ClearChatBoxText=15,

        SendAlarm=26,
        KickFromGame=27,
        KickFromChatRoom=28,
        ChangeChatBoxStates=29,
        GoOnMic=30,
        GetUserNamesFromSerial=31,
        GetUserNamesFromIP=32,
        NegativeScore=33,
        GetBanStates=34,
        DeleteBanWithCode = 35,
        Other1=36,
        Other2=37,
        Other3=38,
        BanWatch=39,

    }

    /// <summary>
    /// These numbers are separate from ServerCommand. VoicePacket is 2 here but 160 there, and
    /// GoOffMic is 3 here but 159 there, so a code must be read with its own enum type.
    /// </summary>
    public enum VoiceServerCommand {
        YouAreOnline=1,
        VoicePacket=2,
        GoOffMic=3
    }
}
