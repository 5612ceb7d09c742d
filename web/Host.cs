using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

// The host's part of the web example: serves this folder on 127.0.0.1 with System.Web's own
// ASP.NET runtime (pages) and as plain files (the PDF and images the pages write).
public class Host : MarshalByRefObject
{
    /// <summary>
    /// Runs in the application domain made by CreateApplicationHost; the host is a
    /// MarshalByRefObject so Main can call it across that boundary.
    /// </summary>
    public string process(string page, string query)
    {
        StringWriter output = new StringWriter();
        HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, output));
        return output.ToString();
    }

    static void Main(string[] args)
    {
        Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Directory.GetCurrentDirectory());
        HttpListener listener = new HttpListener();
        // args[0] is the port, and only the loopback address is listened on.
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        string root = Directory.GetCurrentDirectory();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            // A request for the root serves Default.aspx.
            if (path.Length == 0) path = "Default.aspx";
            try
            {
                // a file is served only from this folder
                string file = Path.GetFullPath(Path.Combine(root, path));
                // GetFullPath has resolved any "..". The trailing separator also rejects a sibling
                // folder whose name starts with the root's name.
                bool inside = file.StartsWith(root + Path.DirectorySeparatorChar);
                // .aspx pages go to the ASP.NET runtime with the query minus its "?". Any other
                // path that is outside the folder or not found gets an empty body.
                byte[] body = path.EndsWith(".aspx") ? Encoding.UTF8.GetBytes(host.process(path, context.Request.Url.Query.TrimStart('?')))
                    : inside && File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                // one request that fails ends alone; the host goes on serving
                Console.WriteLine("Error serving " + path + ": " + e.Message);
                context.Response.Abort();
            }
        }
    }
}
