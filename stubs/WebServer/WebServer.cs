// Stand-in for the vendor's web servers (ad images, blog feed, registered-user services), plain:
// listens on 127.0.0.1 only. A file in the data folder is served by the URL's last path segment;
// *_get_username.php, *_get_userprefs.php and *_get_traditional_log.php answer from users.json.
//   dotnet run --project stubs/WebServer -- --port 8080 --data stubs/WebServer/data
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Main reads --port and --data pairs, starts listening, and sleeps while a background thread
/// serves requests one at a time, logging each path and query to requests under a lock; stop ends
/// the loop by making GetContext throw. User answers reread users.json per request and carry
/// success, true only on a match; unknown files get 404.
/// </summary>
public class WebServer
{
    readonly HttpListener listener_ = new HttpListener();
    readonly string data_;

    public WebServer(int port, string dataFolder)
    {
        data_ = dataFolder;
        listener_.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    /// <summary>Every request's path and query, in order.</summary>
    public List<string> requests { get; } = new List<string>();

    public static void Main(string[] args)
    {
        int port = 8080;
        string data = "data";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
        }
        new WebServer(port, data).start();
        Console.WriteLine("serving " + Path.GetFullPath(data) + " on http://127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void start()
    {
        listener_.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    public void stop() { listener_.Close(); }

    void serve()
    {
        while (listener_.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener_.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            lock (requests) requests.Add(context.Request.Url.PathAndQuery);
            byte[] body = answer(context.Request, out int status);
            Console.WriteLine("GET " + context.Request.Url.PathAndQuery + " -> " + status);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    byte[] answer(HttpListenerRequest request, out int status)
    {
        status = 200;
        string name = request.Url.Segments.Last();
        string query(string key) { return request.QueryString[key]; }
        if (name.EndsWith("_get_username.php"))
            return json(user(query("usercode"), null), u => new JsonObject { ["username"] = (string)u["username"] });
        if (name.EndsWith("_get_userprefs.php"))
            return json(user(query("usercode"), query("user")), u => u["prefs"].DeepClone().AsObject());
        if (name.EndsWith("_get_traditional_log.php"))
            return json(user(query("usercode"), query("user")), u => new JsonObject { ["exercises"] = u["exercises"].DeepClone() });
        string file = Path.Combine(data_, name);
        if (name != "/" && File.Exists(file)) return File.ReadAllBytes(file);
        status = 404;
        return Encoding.UTF8.GetBytes("not found");
    }

    /// <summary>The user of users.json with that code (and name, when given); null when there is none.</summary>
    JsonNode user(string code, string name)
    {
        JsonArray users = JsonNode.Parse(File.ReadAllText(Path.Combine(data_, "users.json"))).AsArray();
        return users.FirstOrDefault(u => (string)u["usercode"] == code && (name == null || (string)u["username"] == name));
    }

    static byte[] json(JsonNode user, Func<JsonNode, JsonObject> fields)
    {
        JsonObject answer = user == null ? new JsonObject() : fields(user);
        answer["success"] = user != null;
        return Encoding.UTF8.GetBytes(answer.ToJsonString());
    }
}
