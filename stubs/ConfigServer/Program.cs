/*
 * Stand-in for the game's remote params server. Usage: ConfigServer <port> <answer.json>
 * Listens on 127.0.0.1:<port>; GET /v1/zhipei/juquan answers with the file's contents, shaped
 * {"data": {...}} with the fields of RENRIRENGlobalParams.ResponseDataObj. Prints each request's
 * query and User-Agent.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Start returns at once while a background task answers requests one at a time, rereading the
/// answer file for each; other paths get {} with 404, and the loop ends once the listener stops.
/// </summary>
public static class ConfigServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Config server on http://127.0.0.1:" + args[0] + "/ answering with " + args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string answerFile)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() => Serve(listener, answerFile));
        return listener;
    }

    private static void Serve(HttpListener listener, string answerFile)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            HttpListenerRequest request = context.Request;
            Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " query: " + request.Url.Query + " User-Agent: " + request.UserAgent);
            bool known = request.HttpMethod == "GET" && request.Url.AbsolutePath == "/v1/zhipei/juquan";
            byte[] body = known ? File.ReadAllBytes(answerFile) : Encoding.UTF8.GetBytes("{}");
            context.Response.StatusCode = known ? 200 : 404;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
