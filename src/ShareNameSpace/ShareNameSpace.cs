/*
 * Shares data types and a byte-level wire format between both sides of the connection. Integers
 * travel as three base-100 digits, strings and arrays as such a count followed by the bytes, and
 * records as one length-prefixed block. ShareFunctions supplies the read and write primitives;
 * RoomFilter, ShareClient and ShareRoom build their byte form from them in a fixed field order,
 * and their Read methods must consume exactly that order. Read failures are rethrown as
 * HokmException, and levels and scores convert through a matching pair of formulas.
 */
using System;
using System.IO;
using HokmAndroid;
using System.Text;
using System.Net.Sockets;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
namespace ShareNameSpace
{
    /// <summary>
    /// Maps each Links value to a fixed link string; the default branch returns the same string as
    /// RenvaRelSite, so an unlisted value still yields a link and never null.
    /// </summary>
    public static class HokmLinks
    {
        public static string GetLink(Links l)
        {
            string lnk = "http://links.example/counter.aspx?id=18";
            switch (l)
            {
                case Links.SignUp:
                    lnk = "http://links.example/counter.aspx?id=17";
                    break;
                case Links.Help:
                    lnk = "http://links.example/counter.aspx?id=24";
                    break;
                case Links.ForgotPassword:
                    lnk = "http://links.example/counter.aspx?id=25";
                    break;
                case Links.BuyPincode:
                    lnk = "http://links.example/counter.aspx?id=23";
                    break;
                case Links.RenvaRelSite:
                    lnk = "http://links.example/counter.aspx?id=18";
                    break;
                case Links.EditProfile:
                    lnk = "http://links.example/counter.aspx?id=16";
                    break;
                case Links.Forum:
                    lnk = "http://links.example/counter.aspx?id=19";
                    break;
                case Links.FaceBook:
                    lnk = "http://links.example/counter.aspx?id=20";
                    break;
                case Links.FaceGame:
                    lnk = "http://links.example/counter.aspx?id=32";
                    break;
                case Links.ContactUs:
                    lnk = "http://links.example/counter.aspx?id=22";
                    break;
                case Links.AdForm:
                    lnk = "http://links.example/counter.aspx?id=29";
                    break;
                case Links.Statistics:
                    lnk = "http://links.example/counter.aspx?id=30";
                    break;
                case Links.RaidCall:
                    lnk = "http://links.example/counter.aspx?id=31";
                    break;
                case Links.ModeratorTools:
                    lnk = "http://links.example/counter.aspx?id=35";
                    break;
                case Links.AboutMe:
                    lnk = "http://links.example/counter.aspx?id=36";
                    break;
                case Links.BazdidKhodkar:
                    lnk = "http://links.example/counter.aspx?id=38";
                    break;
                case Links.FreeVIP:
                    lnk = "http://links.example/counter.aspx?id=39 ";
                    break;
                case Links.ArialFonts:
                    lnk = "http://links.example/counter.aspx?id=33";
                    break;
                case Links.Ticket:
                    lnk = "http://links.example/counter.aspx?id=50 ";
                    break;
                case Links.Rules:
                    lnk = "http://links.example/counter.aspx?id=51";
                    break;
                case Links.RenvaRelSocialNetworks:
                    lnk = "http://links.example/counter.aspx?id=60";
                    break;
                case Links.SeasonLeague:
                    lnk = "http://links.example/counter.aspx?id=61";
                    break;
                case Links.CustomCommands:
                    lnk = "http://links.example/counter.aspx?id=104";
                    break;
                case Links.HelpToVIP:
                    lnk = "http://links.example/counter.aspx?id=71";
                    break;
                default:
                    lnk = "http://links.example/counter.aspx?id=18";
                    break;
            }
            return lnk;
        }
    }
    public class RoomFilter
    {
        /// <summary>
        /// Reads exactly nine single bytes in the order ToArray writes them and fills the backing
        /// fields directly, since the properties have no setters. End of stream makes ReadByte
        /// throw HokmException, so a partly filled filter is never returned.
        /// </summary>
        public static RoomFilter ReadFilter(NetworkStream str)
        {
            byte[] Filter = new byte[9];
            for (int i = 0 ; i < 9 ; i++ )
                Filter[i] =ShareFunctions.ReadByte(str);
            return new RoomFilter(){_AccessEnter=Filter[0],_LevelLimite=Filter[1],_Tamasha=Filter[2],
                                    _BiNobat=Filter[3],_Taghalob=Filter[4],_BorZadanAdelane=Filter[5],
                                    _NobatTime=Filter[6],_TedadDast=Filter[7],_EnableSaresNares=Filter[8]};
        }
        public byte _AccessEnter;
        public byte _LevelLimite;
        /// <summary>
        /// The defaults of 2 apply only to filters created with new; ReadFilter overwrites every
        /// field except _ContainMyFriend with the received byte.
        /// </summary>
        public byte _Tamasha=2;
        public byte _BiNobat = 2;
        public byte _Taghalob = 2;
        public byte _BorZadanAdelane = 2;
        public byte _NobatTime;
        public byte _TedadDast;
        public byte _EnableSaresNares=2;
        /// <summary>
        /// Neither read by ReadFilter nor written by ToArray, so it keeps its initial value of 2
        /// and never crosses the wire.
        /// </summary>
        public byte _ContainMyFriend=2;
        public byte AccessEnter
        {
            get
            {
                return _AccessEnter;
            }
        }
        public byte LevelLimite
        {
            get
            {
                return _LevelLimite;
            }
        }
        public byte Tamasha
        {
            get
            {
                return _Tamasha;
            }
        }
        public byte BiNobat
        {
            get
            {
                return _BiNobat;
            }
        }
        public byte Taghalob
        {
            get
            {
                return _Taghalob;
            }
        }
        public byte BorZadanAdelane
        {
            get
            {
                return _BorZadanAdelane;
            }
        }
        public byte NobatTime
        {
            get
            {
                return _NobatTime;
            }
        }
        public byte TedadDast
        {
            get
            {
                return _TedadDast;
            }
        }
        public byte EnableSaresNares
        {
            get
            {
                return _EnableSaresNares;
            }
        }
        /// <summary>
        /// Nine bytes with no length prefix, matching ReadFilter index by index; adding a field
        /// means changing both methods and the fixed count of 9 there.
        /// </summary>
        public byte[] ToArray()
        {
            return new byte[]{
            _AccessEnter
            , _LevelLimite
            , _Tamasha
            , _BiNobat
            , _Taghalob
            , _BorZadanAdelane
            , _NobatTime
            , _TedadDast
            ,_EnableSaresNares};
        }
    }
    public class HokmException : Exception
    {
        /// <summary>
        /// Hides Exception.InnerException. The base constructor receives neither message nor cause,
        /// so code holding this as a plain Exception sees a null InnerException and the default
        /// Message; the text and cause are only in ErrorText and this field.
        /// </summary>
        public new Exception InnerException;
        public string ErrorText = "";
        public HokmException(string ErrorText, Exception Inner = null)
        {
            this.ErrorText=ErrorText;
            InnerException = Inner;
        }
    }
    public class HokmDateTime
    {
        /// <summary>
        /// Converts through the Persian calendar and formats year/month/day-hour:minute:second with
        /// no zero padding; ToDateTime cannot parse this shape, since it expects six dash-separated
        /// parts.
        /// </summary>
        public static string ToPersianDate(DateTime d)
        {
            PersianCalendar Per = new PersianCalendar();
            return
                Per.GetYear(d).ToString()+"/"+
                Per.GetMonth(d).ToString()+"/"+
                Per.GetDayOfMonth(d).ToString()+"-"+
                Per.GetHour(d).ToString()+":"+
                Per.GetMinute(d).ToString()+":"+
                Per.GetSecond(d).ToString();
        }
        /// <summary>
        /// Local time, in the dash-separated form that ToDateTime parses.
        /// </summary>
        public static string Now
        {
            get
            {
                return ToString(DateTime.Now);
            }
        }
        /// <summary>
        /// Date only, without padding; like TimeToString it produces fewer than six parts, so
        /// ToDateTime cannot read it back.
        /// </summary>
        public static string DateToString(DateTime a)
        {
            return a.Year.ToString() + "-" + a.Month.ToString() + "-" + a.Day.ToString();
        }
        public static string TimeToString(DateTime a)
        {
            return a.Hour.ToString() + ":" + a.Minute.ToString();
        }
        /// <summary>
        /// Inverse of ToString: splits on '-' and reads six integers as year, month, day, hour,
        /// minute, second. Fewer parts throw IndexOutOfRangeException, non-numeric parts
        /// FormatException, and impossible values ArgumentOutOfRangeException from the DateTime
        /// constructor; parts beyond six are ignored.
        /// </summary>
        public static DateTime ToDateTime(string a)
        {
            string[] parts = a.Split('-');
            return new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
        }
        /// <summary>
        /// All six components joined by '-', so 9:05:07 ends as 9-5-7, the exact shape ToDateTime
        /// splits.
        /// </summary>
        public static string ToString(DateTime a)
        {
            return a.Year.ToString() + "-" + a.Month.ToString() + "-" + a.Day.ToString() + "-" + a.Hour.ToString() + "-" + a.Minute.ToString() + "-" + a.Second.ToString();
        }
    }
    public class ShareFunctions
    {
        /// <summary>
        /// Sends one length-prefixed string to a TCP listener on the local machine at port 9000 and
        /// closes without waiting for a reply. Any failure, including nothing listening, returns
        /// false instead of throwing.
        /// </summary>
        public static bool Pipe(string comm)
        {
            TcpClient cl = null;
            try
            {
                cl = new TcpClient("127.0.0.1", 9000);
                NetworkStream str = cl.GetStream();
                byte[] temp = WriteString(comm);
                str.Write(temp, 0, temp.Length);
                cl.Close();
                return true;
            }
            catch
            {
                // cl is still null when the constructor itself failed to connect, hence the
                // null-conditional close.
                cl?.Close();
                return false;
            }
        }
        /// <summary>
        /// Returns the lowest score that GetLevelByScore maps to Level: for L above 0 it sums
        /// 20*(L-1) + ... + 20*1 and adds 1, which equals 10*L*(L-1)+1. For Level 3 that is 40+20+1
        /// = 61, and GetLevelByScore gives 3 for 61 but 2 for 60. Level 1 returns 1; a negative
        /// level skips the loop and also returns 1.
        /// </summary>
        public static int GetScoreForTheLevel(int Level)
        {
            if (Level == 0)
                return 0;
            Level--;
            int result=0;
            while(Level>0)
            {
                result+=Level*20;
                Level--;
            }
            return result+1;
        }
        /// <summary>
        /// Encodes s as UTF-8 preceded by its byte count in WriteInt's three-byte form, which is
        /// the shape ReadString consumes. "abc" becomes 3,0,0,97,98,99, and null is sent as an
        /// empty string, three zero bytes. More than 999999 encoded bytes makes WriteInt throw
        /// OverflowException.
        /// </summary>
        public static byte[] WriteString(string s)
        {
            if (s == null)
                s = "";
            byte[] b = System.Text.Encoding.UTF8.GetBytes(s);
            byte[] Length = WriteInt(b.Length);
            // The +3 and the copy offset of 3 rely on WriteInt always returning three bytes.
            byte[] ready = new byte[b.Length + 3];
            Length.CopyTo(ready, 0);
            b.CopyTo(ready, 3);
            return ready;

        }
        /// <summary>
        /// Decodes WriteInt's base-100 digits, lowest first: bytes 56,34,12 give 56 + 34*100 +
        /// 12*10000 = 123456. At end of stream Stream.ReadByte returns -1 without throwing, so each
        /// missing byte adds -1 times its weight; only exceptions thrown by the stream itself are
        /// wrapped in HokmException.
        /// </summary>
        public static int ReadInt(Stream str)
        {
            try
            {
                int s0 = str.ReadByte();
                int s1 = str.ReadByte();
                int s2 = str.ReadByte();
                return s0 + s1 * 100 + s2 * 10000;
            }
            catch (Exception e)
            {
                throw new HokmException("خطا در خواندن عدد" + Environment.NewLine + e.Message,e);
            }
        }
        /// <summary>
        /// Reads a three-byte count and then that many raw bytes, the exact framing WriteObject
        /// produces, so the result is what ArrayToObject expects. A count of 0 gives an empty
        /// array.
        /// </summary>
        public static byte[] ReadArray(Stream str)
        {
            try
            {
                int count = ReadInt(str);
                byte[] result = new byte[count];
                for (int i = 0 ; i < count ; i++)
                    result[i] = (byte)str.ReadByte();
                return result;
            }
            catch (Exception e)
            {
                throw new HokmException("خطا در خواندن آرایه" + Environment.NewLine + e.Message, e);
            }
        }
        /// <summary>
        /// Same framing as ReadArray, but each byte passes through Convert.ToByte, so end of stream
        /// (-1) throws OverflowException, which is rethrown as HokmException. The collected bytes
        /// are decoded as UTF-8 to match WriteString.
        /// </summary>
        public static string ReadString(Stream str)
        {
            try
            {
                int count = ShareFunctions.ReadInt(str);
                byte[] b = new byte[count];
                for (int i = 0 ; i < count ; i++)
                    b[i] = System.Convert.ToByte(str.ReadByte());
                return System.Text.Encoding.UTF8.GetString(b);
            }
            catch (Exception e)
            {
                throw new HokmException("خطا در خواندن رشته از سرور" + Environment.NewLine + e.Message, e);
            }

        }
        /// <summary>
        /// Splits ii into three base-100 digits, lowest first, so every value from 0 to 999999 fits
        /// in three bytes, each below 100. For 123456: 56, then 1234 gives 34, then 12 gives 12,
        /// producing 56,34,12. Values out of range throw before anything is built, which bounds
        /// every length, code and score on the wire.
        /// </summary>
        public static byte[] WriteInt(int ii)
        {
            if (ii < 0 || ii > 999999)
                throw new OverflowException("عدد خارج از محدوده ی 0 تا 999999: " + ii);
            byte[] result = new byte[] { (byte)(ii % 100), 0, 0 };
            ii /= 100;
            result[1] = (byte)(ii % 100);
            ii /= 100;
            result[2] = (byte)(ii % 100);
            return result;
        }
        /// <summary>
        /// Every group number except 5 counts as VIP, including numbers outside 0 to 6.
        /// </summary>
        public static bool IsVip(int GroupNumber)
        {
            if (GroupNumber == 5)
                return false;
            return true;
        }
        /// <summary>
        /// Returns the group title for 0 to 6 in Persian or English; any other number, or a
        /// language other than FA or EN, yields an empty string.
        /// </summary>
        public static String GetGroupNameByGroupNumber(int num, Language lang)
        {
            string GroupName = "";
            if (lang== Language.FA)
                switch (num)
                {
                    case 0: GroupName = "مدیر کل";break;
                    case 1: GroupName = "مدیر ارشد";break;
                    case 2: GroupName = "ناظر ویژه"; break;
                    case 3: GroupName = "ناظر"; break;
                    case 4: GroupName = "عضو ویژه"; break;
                    case 5: GroupName = "عضو عادی"; break;
                    case 6: GroupName = "عضو افتخاری"; break;
                }
            else if(lang== Language.EN)
                switch (num)
                {
                    case 0: GroupName = "Admin"; break;
                    case 1: GroupName = "Senior Admin"; break;
                    case 2: GroupName = "VIP Superwisor"; break;
                    case 3: GroupName = "Superwisor"; break;
                    case 4: GroupName = "VIP"; break;
                    case 5: GroupName = "Member"; break;
                    case 6: GroupName = "Honorary Member"; break;
                }
            return GroupName;
        }
        /// <summary>
        /// Serializes a with BinaryFormatter and prefixes the byte count in three bytes; ReadArray
        /// reads that back, and passing its result to ArrayToObject restores the object. Payloads
        /// over 999999 bytes throw OverflowException, and the copy offset of 3 again assumes
        /// WriteInt's fixed length.
        /// </summary>
        public static byte[] WriteObject(object a)
        {
            byte[] serialized = ObjectToArray(a);
            byte[] b=ShareFunctions.WriteInt(serialized.Length);
            byte[] res=new byte[b.Length+serialized.Length];
            b.CopyTo(res,0);
            serialized.CopyTo(res,3);
            return res;
        }
        /// <summary>
        /// Takes the bare serialized bytes, with no length prefix, as ReadArray returns them.
        /// </summary>
        public static object ArrayToObject(byte[] Buffer)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Buffer);
            return bf.Deserialize(ms);
        }
        private static byte[] ObjectToArray(object a)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, a);
            return ms.ToArray();
        }
        /// <summary>
        /// Counts how many of the thresholds 20, 40, 60, ... are subtracted before score reaches
        /// zero or below. Score 61 goes to 41, then 1, then -59, giving level 3; score 60 reaches 0
        /// after two steps, giving level 2. Zero or negative scores give level 0.
        /// </summary>
        public static int GetLevelByScore(int score)
        {
            int i=0;
            int j=1;
            while(score>0)
            {
                score-=j*20;
                j++;i++;
            }
            return i;
        }
        /// <summary>
        /// Groups 0 to 3 get admin access and 4 and above do not; negative numbers also count as
        /// admin.
        /// </summary>
        internal static bool HaveAdminAccess(int GroupNumber)
        {
            if (GroupNumber < 4)
                return true;
            return false;
        }
        /// <summary>
        /// Stream.ReadByte returns -1 at end of stream and Convert.ToByte rejects it with
        /// OverflowException, so end of stream surfaces here as HokmException and never as a byte
        /// value.
        /// </summary>
        internal static byte ReadByte(Stream str)
        {
            try
            {
                return System.Convert.ToByte(str.ReadByte());
            }
            catch (Exception e)
            {
                throw new HokmException("خطا در خواندن بایت" + Environment.NewLine + e.Message, e);
            }
        }
    }
    public class ShareClient
    {
        public string UserName { get; set; }
        public int Code;
        public int Score { get; set; }
        public int LeagueScore { get; set; }
        public string NickName { get; set; }
        public string RoomName { get; set; }
        /// <summary>
        /// Stays 4 unless it is set directly or filled by ReadClient.
        /// </summary>
        public int GroupNumber=4;
        /// <summary>
        /// Recomputed from Score on every access; it is neither stored nor serialized.
        /// </summary>
        public int Level
        {
            get
            {
                return  ShareFunctions.GetLevelByScore(Score);
            }
        }
        /// <summary>
        /// Reads the static lng, which all ShareClient instances share, so the language must be set
        /// before titles are read.
        /// </summary>
        public string GroupName
        {
          get
            {
                return ShareFunctions.GetGroupNameByGroupNumber(this.GroupNumber, ShareClient.lng);
            }
        }
        /// <summary>
        /// Writes Code, UserName, Score, GroupNumber, NickName and RoomName in that order, then
        /// prefixes the whole block with its own three-byte length so a reader can take the record
        /// in one piece. LeagueScore is not included, and Code, Score and GroupNumber must lie
        /// within 0 to 999999 or WriteInt throws.
        /// </summary>
        public byte[] ToArray()
        {
            MemoryStream temp=new MemoryStream();
            temp.Write(ShareFunctions.WriteInt(Code),0,3);
            byte[] x = ShareFunctions.WriteString(UserName);
            temp.Write(x,0,x.Length);
            temp.Write(ShareFunctions.WriteInt(Score),0,3);
            temp.Write(ShareFunctions.WriteInt(GroupNumber),0,3);
            x=ShareFunctions.WriteString(NickName);
            temp.Write(x, 0, x.Length);
            x=ShareFunctions.WriteString(RoomName);
            temp.Write(x,0,x.Length);
            MemoryStream All=new MemoryStream();
            All.Write(ShareFunctions.WriteInt(temp.ToArray().Length),0,3);
            All.Write(temp.ToArray(),0,temp.ToArray().Length);
            return All.ToArray();
        }
        /// <summary>
        /// Reads the outer length, copies exactly that many bytes into memory and parses the fields
        /// from the copy in ToArray's order, so parsing never reaches into the next record. The
        /// cast requires strp to be a NetworkStream, otherwise InvalidCastException is thrown
        /// unwrapped; LeagueScore stays 0.
        /// </summary>
        public static ShareClient ReadClient(Stream strp)
        {
            ShareClient temp=new ShareClient();
            MemoryStream str1 = new MemoryStream();
            int Length = ShareFunctions.ReadInt(strp);
            for (int i = 0 ; i < Length ; i++)
                str1.WriteByte(ShareFunctions.ReadByte((NetworkStream)strp));
            str1.Position = 0;
            temp.Code = ShareFunctions.ReadInt(str1);
            temp.UserName = ShareFunctions.ReadString(str1);
            temp.Score = ShareFunctions.ReadInt(str1);
            temp.GroupNumber = ShareFunctions.ReadInt(str1);
            temp.NickName = ShareFunctions.ReadString(str1);
            temp.RoomName = ShareFunctions.ReadString(str1);
            return temp;
        }
        /// <summary>
        /// One value for all instances, read by GroupName.
        /// </summary>
        public static Language lng;
    }
    public class ShareRoom
    {
        /// <summary>
        /// Shared by all rooms; every constructor call takes the current value as Code and then
        /// advances it.
        /// </summary>
        public static int CodeCounter = 0;
        public string Name="";
        public int Code;
        /// <summary>
        /// "..." marks an empty seat; the four seats share their index with NickNames, Scores and
        /// UserStates, and OnlineUsersCount relies on this marker.
        /// </summary>
        public string[] UserNames=new string[]{"...","...","...","..."};
        public string[] NickNames = new string[] { "...", "...", "...", "..." };
        public int[] Scores = new int[4];
        public string HostUserName = "";
        public byte LevelLimit;
        public byte _EnablSaresNares;
        public byte _FriendsOnly;
        public byte _WithOutMessenger;
        public byte _EnableWatch=1;
        public byte _EnableChat=1;
        public byte _EnableWatchersChat=1;
        public byte _EnableEmotion=1;
        public byte _OnlyInvite;
        public byte _EnableKot=1;
        public byte _EnableSuper=1;
        public byte _EnableSlur;
        public byte _WithoutTurn;
        public byte DastCount=7;
        public byte Time=15;
        public byte ReturnTime=120;
        public byte[] UserStates=new byte[4];
        public byte _AllowAndroid = 1;
        public ShareRoom(string name)
        {
            this.Name = name;
            this.Code=CodeCounter;
            CodeCounter++;
            // Wrapping to 0 at 1000000 keeps every Code within WriteInt's range of 0 to 999999.
            if (CodeCounter == 1000000)
                CodeCounter = 0;
        }
        public override string ToString()
        {
          return  this.Name;
        }
        /// <summary>
        /// Every flag property here follows the same pattern: the byte field holds 1 for true, any
        /// other value reads as false, and the setter writes 1 or 0. ToArray and ReadRoom exchange
        /// the byte fields, not these properties.
        /// </summary>
        public bool EnableWatch
        {
            get
            {
                if (_EnableWatch == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableWatch = 1;
                else
                    _EnableWatch = 0;
            }
        }
        public bool EnablSaresNares
        {
            get
            {
                if (_EnablSaresNares == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnablSaresNares = 1;
                else
                    _EnablSaresNares = 0;
            }
        }
        public bool EnableChat
        {
            get
            {
                if (_EnableChat == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableChat = 1;
                else
                    _EnableChat = 0;
            }
        }
        public bool FriendsOnly
        {
            get
            {
                if (_FriendsOnly == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _FriendsOnly = 1;
                else
                    _FriendsOnly = 0;
            }
        }
        public bool EnableWatchersChat
        {
            get
            {
                if (_EnableWatchersChat == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableWatchersChat = 1;
                else
                    _EnableWatchersChat = 0;
            }
        }
        public bool EnableEmotion
        {
            get
            {
                if (_EnableEmotion == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableEmotion = 1;
                else
                    _EnableEmotion = 0;
            }
        }
        public bool WithOutMessenger
        {
            get
            {
                if (_WithOutMessenger == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _WithOutMessenger = 1;
                else
                    _WithOutMessenger = 0;
            }
        }
        public bool OnlyInvite
        {
            get
            {
                if (_OnlyInvite == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _OnlyInvite = 1;
                else
                    _OnlyInvite = 0;
            }
        }
        public bool EnableKot
        {
            get
            {
                if (_EnableKot == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableKot = 1;
                else
                    _EnableKot = 0;
            }
        }
        public bool EnableSuper
        {
            get
            {
                if (_EnableSuper == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableSuper = 1;
                else
                    _EnableSuper = 0;
            }
        }
        public bool EnableSlur
        {
            get
            {
                if (_EnableSlur == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _EnableSlur = 1;
                else
                    _EnableSlur = 0;
            }
        }
        public bool WithoutTurn
        {
            get
            {
                if (_WithoutTurn == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _WithoutTurn = 1;
                else
                    _WithoutTurn = 0;
            }
        }
        public bool AllowAndroid
        {
            get
            {
                if (_AllowAndroid == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _AllowAndroid = 1;
                else
                    _AllowAndroid = 0;
            }
        }
        /// <summary>
        /// Counts seats whose name differs from the "..." placeholder, so a new room reports 0.
        /// </summary>
        public int OnlineUsersCount
        {
            get
            {
                int j=0;
                foreach (string i in UserNames)
                    if (i!= "...")
                        j++;
                return j;
            }
        }
        /// <summary>
        /// Writes 13 flag bytes, then LevelLimit, DastCount, Time and ReturnTime, then Name, Code,
        /// four user names, four nick names, the four UserStates bytes, four scores and
        /// HostUserName, and prefixes it all with a three-byte length. ReadRoom reads in the same
        /// order, so moving or adding a field means changing both methods.
        /// </summary>
        public byte[] ToArray()
        {
            MemoryStream s1 = new MemoryStream();
            s1.WriteByte(_EnableChat);
            s1.WriteByte(_EnableEmotion);
            s1.WriteByte(_EnableKot);
            s1.WriteByte(_EnableSlur);
            s1.WriteByte(_EnableSuper);
            s1.WriteByte(_EnableWatch);
            s1.WriteByte(_EnableWatchersChat);
            s1.WriteByte(_FriendsOnly);
            s1.WriteByte(_EnablSaresNares);
            s1.WriteByte(_OnlyInvite);
            s1.WriteByte(_WithOutMessenger);
            s1.WriteByte(_WithoutTurn);
            s1.WriteByte(_AllowAndroid);
            s1.WriteByte(LevelLimit);
            s1.WriteByte(DastCount);
            s1.WriteByte(Time);
            s1.WriteByte(ReturnTime);
            byte[] temp1 = ShareFunctions.WriteString(Name);
            s1.Write(temp1, 0, temp1.Length);
            temp1 = ShareFunctions.WriteInt(Code);
            s1.Write(temp1, 0, temp1.Length);
            for (int i = 0; i < 4; i++)
            {
                temp1 = ShareFunctions.WriteString(UserNames[i]);
                s1.Write(temp1, 0, temp1.Length);
            }
            for (int i = 0; i < 4; i++)
            {
                temp1 = ShareFunctions.WriteString(NickNames[i]);
                s1.Write(temp1, 0, temp1.Length);
            }
            // Requires UserStates to hold at least four entries; only the first four are sent.
            s1.Write(UserStates, 0, 4);
            for (int i = 0; i < 4; i++)
            {
                // Each score must lie within 0 to 999999, or WriteInt throws OverflowException.
                temp1 = ShareFunctions.WriteInt(Scores[i]);
                s1.Write(temp1, 0, temp1.Length);
            }
            temp1 = ShareFunctions.WriteString(HostUserName);
            s1.Write(temp1, 0, temp1.Length);
            //AllPart----------------
            MemoryStream All = new MemoryStream();
            All.Write(ShareFunctions.WriteInt(s1.ToArray().Length), 0, 3);
            All.Write(s1.ToArray(), 0, s1.ToArray().Length);
            return All.ToArray();
        }
        /// <summary>
        /// First buffers exactly the announced number of bytes, then parses from memory in
        /// ToArray's order, so the room record is taken from strp as a whole. Any failure,
        /// including a short or malformed block, is rethrown as HokmException with the cause
        /// attached.
        /// </summary>
        public static ShareRoom ReadRoom(Stream strp)
        {
            try
            {
                int All = ShareFunctions.ReadInt(strp);
                MemoryStream temp = new MemoryStream();
                for (int k = 0; k < All; k++)
                    temp.WriteByte(ShareFunctions.ReadByte(strp));
                // The empty name and the assigned Code are both replaced below, but constructing
                // still advances CodeCounter.
                ShareRoom temp1 = new ShareRoom("");
                temp.Position = 0;
                temp1._EnableChat = System.Convert.ToByte(temp.ReadByte());
                temp1._EnableEmotion = System.Convert.ToByte(temp.ReadByte());
                temp1._EnableKot = System.Convert.ToByte(temp.ReadByte());
                temp1._EnableSlur = System.Convert.ToByte(temp.ReadByte());
                temp1._EnableSuper = System.Convert.ToByte(temp.ReadByte());
                temp1._EnableWatch = System.Convert.ToByte(temp.ReadByte());
                temp1._EnableWatchersChat = System.Convert.ToByte(temp.ReadByte());
                temp1._FriendsOnly = System.Convert.ToByte(temp.ReadByte());
                temp1._EnablSaresNares = System.Convert.ToByte(temp.ReadByte());
                temp1._OnlyInvite = System.Convert.ToByte(temp.ReadByte());
                temp1._WithOutMessenger = System.Convert.ToByte(temp.ReadByte());
                temp1._WithoutTurn = System.Convert.ToByte(temp.ReadByte());
                temp1._AllowAndroid = System.Convert.ToByte(temp.ReadByte());

                temp1.LevelLimit = System.Convert.ToByte(temp.ReadByte());
                temp1.DastCount = System.Convert.ToByte(temp.ReadByte());
                temp1.Time = System.Convert.ToByte(temp.ReadByte());
                temp1.ReturnTime = System.Convert.ToByte(temp.ReadByte());
                temp1.Name = ShareFunctions.ReadString(temp);
                temp1.Code = ShareFunctions.ReadInt(temp);

                for (int l = 0; l < 4; l++)
                    temp1.UserNames[l] = ShareFunctions.ReadString(temp);
                for (int l = 0; l < 4; l++)
                    temp1.NickNames[l] = ShareFunctions.ReadString(temp);
                // UserStates travel as raw single bytes, unlike the scores, which use three-byte
                // integers.
                for (int l = 0; l < 4; l++)
                    temp1.UserStates[l] = System.Convert.ToByte(temp.ReadByte());
                for (int l = 0; l < 4; l++)
                    temp1.Scores[l] = ShareFunctions.ReadInt(temp);
                temp1.HostUserName = ShareFunctions.ReadString(temp);
                return temp1;
            }
            catch (Exception e)
            {
                throw new HokmException("Could not Read in SHareRoom.ReadRoom(Stream str)", e);
            }
        }
    }
}
