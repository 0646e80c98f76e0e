// Stand-in for the app's web site on http://127.0.0.1:8000/, serving a folder of users' models
// (a folder per user name holding .obj files). The password is not checked: a sign-in service is
// not rebuilt. Run: dotnet run --project stubs/Server -- FOLDER. Tests call Start in-process.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Server
{
    public const string Url = "http://127.0.0.1:8000/";

    public static void Main(string[] args)
    {
        Start(args[0]);
        Console.WriteLine("serving " + args[0] + " on " + Url);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string folder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var body = Answer(folder, context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.Close(body ?? new byte[0], false);
            }
        });
        return listener;
    }

    // GET /userobjfiles/NAME/PASSWORD: the URL of each of the user's .obj files, each followed by "\n".
    // GET /media/NAME/FILE: that file.
    static byte[] Answer(string folder, string[] path)
    {
        if (path.Length == 3 && path[0] == "userobjfiles" && Directory.Exists(Path.Combine(folder, path[1])))
            return Encoding.UTF8.GetBytes(string.Concat(Directory.GetFiles(Path.Combine(folder, path[1]), "*.obj").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => $"{Url}media/{path[1]}/{Path.GetFileName(f)}\n")));
        var file = path.Length == 3 && path[0] == "media" ? Path.Combine(folder, path[1], path[2]) : null;
        return file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
    }
}
