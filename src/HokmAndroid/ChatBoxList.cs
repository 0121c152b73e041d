/*
 * Plain data holders for the chat box: a named counter, a message with its colour and MicText
 * flag, and a user identified by code, user name and nick name.
 */
using Android.Graphics;
using Android.Widget;
using Android.Views;
using HokmAndroid;

namespace HokmAndroid
{
    public class ChatBox
    {
        public string Name;
        public int Count;
    }
    public class BoxMessage
    {
        public string msg;
        public Color color;
        public bool MicText;
        public BoxMessage(string m,Color c,bool mictext)
        {
            msg = m;
            color = c;
            MicText = mictext;
        }
    }
    public class ChatBoxUser
    {
        public int Code;
        public string UserName="";
        public string NickName="";
        public ChatBoxUser(int c,string user,string nick)
        {
            Code = c;
            UserName = user;
            NickName = nick;
        }
        /// <summary>
        /// Returns only NickName, so anything that shows this object as text displays the nick
        /// name.
        /// </summary>
        public override string ToString()
        {
            return NickName;
        }
    }
}
