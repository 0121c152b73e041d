/*
 * Loads avatar images by username and caches each one, keyed by username, in the static table lst.
 * If a finished bitmap is cached, the constructor shows it at once. Otherwise it registers the new
 * instance and asks the server for the avatar URL. Answer then receives that URL and downloads the
 * image on a new thread, decodes it and posts it to the ImageView on the UI thread. A failed
 * download only logs, so bmp stays null and the next request for that user tries again.
 */
using Android.Graphics;
using Android.Net;
using System;
using System.Collections;
using System.Net;
using System.Threading;

namespace HokmAndroid
{
    class DownloadAndSetAvatar
    {
        /// <summary>
        /// Maps a username to the most recent DownloadAndSetAvatar for it; a later request replaces
        /// an unfinished one.
        /// </summary>
        public static Hashtable lst = new Hashtable();
        private Android.Widget.ImageView img;
        private string url;
        private Bitmap bmp;
        public DownloadAndSetAvatar(Android.Widget.ImageView img, string username)
        {
            this.img = img;

            if (lst.ContainsKey(username))
            {
                var dsa = (DownloadAndSetAvatar)lst[username];
                if (dsa.bmp != null)
                {
                    img.SetImageBitmap(dsa.bmp);
                    img.Visibility = Android.Views.ViewStates.Visible;
                    return;
                }
            }
            // Remove comes before Add because Hashtable.Add throws when the key already exists.
            lst.Remove(username);
            lst.Add(username, this);

            Network.SendCommand(ShareNameSpace.ClientCommand.AskAvatarUrl, Network.WriteString(username));

        }
        public void Answer( string url)
        {
            this.url = url;
                        // Each answer starts its own thread, so the network fetch never runs on
                        // the calling thread.
                        var t = new Thread(new ParameterizedThreadStart(Download));
            t.Start();
        }
        private void Download(object obj)
        {
            
            Bitmap bmp = null;
            try
            {
                byte[] file;
                using (WebClient client = new WebClient())
                    file = client.DownloadData(url);

               bmp = BitmapFactory.DecodeByteArray(file,0,file.Length);
               
              
                UI.actLoginActivity.RunOnUiThread(delegate
                {
                    img.SetImageBitmap(bmp);
                    img.Visibility = Android.Views.ViewStates.Visible;
                });
                // bmp is set only after decoding, so a cached entry counts as finished only once a
                // download got this far.
                this.bmp = bmp;
               
            }
            catch (Exception ex)
            {
                Hokm.Log = ex.Message;
             
            }
        }
        
        
    }
}
