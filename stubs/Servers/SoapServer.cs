// Stands in for the SOAP web service at http://soap-host.example/webservice.asmx (port 80 on 127.0.0.1
// through the hosts line): CheckUserName and CheckMobile look the value up in registered.txt beside it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Servers
{
    public class SoapServer
    {
        const string Tempuri = "http://tempuri.org/";
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        HttpListener listener;

        public SoapServer()
        {
            Output = Console.Out;
        }

        public TextWriter Output { get; set; }

        public void Start()
        {
            var l = new HttpListener();
            l.Prefixes.Add("http://soap-host.example:80/");
            l.Start();
            listener = l;
            Output.WriteLine("soap listening on http://soap-host.example/webservice.asmx");
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Handle(l.GetContext());
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener?.Close();
        }

        void Handle(HttpListenerContext c)
        {
            string body;
            try
            {
                var doc = new XmlDocument();
                doc.Load(c.Request.InputStream);
                var call = doc.DocumentElement["Body", SoapNs].ChildNodes.OfType<XmlElement>().First();
                var op = call.LocalName;
                var column = op == "CheckUserName" ? 0 : op == "CheckMobile" ? 1 : -1;
                if (column < 0 || call.NamespaceURI != Tempuri || c.Request.Headers["SOAPAction"]?.Trim('"') != Tempuri + op)
                {
                    throw new ArgumentException("unknown operation " + op);
                }
                var value = call[column == 0 ? "username" : "Mobile", Tempuri].InnerText;
                var found = File.ReadLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registered.txt"))
                    .Where(x => !x.StartsWith("#"))
                    .Select(x => x.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    .Any(x => x.Length > column && string.Equals(x[column], value, column == 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
                var result = found ? "true" : "false";
                Output.WriteLine("soap < " + op + " " + value + " -> " + result);
                body = "<" + op + "Response xmlns=\"" + Tempuri + "\"><" + op + "Result>" + result + "</" + op + "Result></" + op + "Response>";
            }
            catch (Exception e)
            {
                Output.WriteLine("soap error: " + e.Message);
                c.Response.StatusCode = 500;
                body = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + SecurityElement.Escape(e.Message) + "</faultstring></soap:Fault>";
            }
            var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
            c.Response.ContentType = "text/xml; charset=utf-8";
            c.Response.ContentLength64 = bytes.Length;
            c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }
    }
}
