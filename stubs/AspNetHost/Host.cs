// Stand-in for an ASP.NET host (IIS; Debian's xsp4 crashes here): serves an app folder in-process
// with System.Web's ApplicationHost on a loopback port. Usage: AspNetHost.exe APP_FOLDER PORT
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public class Host : MarshalByRefObject
    {
        class Request : SimpleWorkerRequest
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();

            public Request(string page, string query, TextWriter output) : base(page, query, output) { }

            public override void EndOfRequest() => Done.Set();
        }

        /// <summary>Answers the body of one GET request for the page (a path without its leading slash).</summary>
        public string Process(string page, string query)
        {
            StringWriter output = new StringWriter();
            Request request = new Request(page, query, output);
            HttpRuntime.ProcessRequest(request);
            request.Done.Wait(TimeSpan.FromSeconds(60));
            return output.ToString();
        }

        /// <summary>Starts the app folder in its own domain; the host's assembly goes into its bin/ so that domain can load it.</summary>
        public static Host Create(string appFolder)
        {
            string self = typeof(Host).Assembly.Location;
            File.Copy(self, Path.Combine(appFolder, "bin", Path.GetFileName(self)), true);
            return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(appFolder));
        }

        static void Main(string[] args)
        {
            Host host = Create(args[0]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
            listener.Start();
            Console.WriteLine("Serving " + args[0] + " on http://127.0.0.1:" + args[1] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] body = Encoding.UTF8.GetBytes(host.Process(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?')));
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
