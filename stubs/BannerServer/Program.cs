// Stand-in for the banner ad server: answers the banner API with the blank placeholder images in this folder.
using System.Net;
using System.Text.Json;
using System.Web;

BannerServer.Start(args.FirstOrDefault() ?? "http://127.0.0.1:8085/");
Console.WriteLine("Listening.");
Thread.Sleep(Timeout.Infinite);

public static class BannerServer
{
    private static readonly string[] images = ["banner1.png", "banner2.png"];

    public static HttpListener Start(string prefix)
    {
        HttpListener listener = new();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                Answer(await listener.GetContextAsync(), prefix);
            }
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context, string prefix)
    {
        string name = context.Request.Url.AbsolutePath.TrimStart('/');
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        int id = int.TryParse(form["recent_banner"], out int recent) ? recent % images.Length + 1 : 1;
        if (images.Contains(name))
        {
            context.Response.OutputStream.Write(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, name)));
        }
        else if (string.IsNullOrEmpty(form["key"]) || string.IsNullOrEmpty(form["game_id"]))
        {
            context.Response.StatusCode = 400;
        }
        else
        {
            context.Response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(new { banner_id = id, link = prefix + "banner/" + id, image = prefix + images[id - 1] }));
        }
        context.Response.Close();
    }
}
