// Stand-in for the game's web time service: serves GET /files/hour.php on 127.0.0.1 with the current
// time as "day/month/year hour:minute:second". Its clock is the machine's, moved by the optional
// setting TIME_SERVICE_OFFSET_HOURS (to try a later day). Port: first argument, default 8787.
using System;
using System.Globalization;
using System.Net;
using System.Text;

static class TimeService
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8787;
        double offset = 0;
        double.TryParse(Environment.GetEnvironmentVariable("TIME_SERVICE_OFFSET_HOURS"), NumberStyles.Float, CultureInfo.InvariantCulture, out offset);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Time service on 127.0.0.1:" + port);
        while (true)
        {
            var context = listener.GetContext();
            var response = context.Response;
            if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/files/hour.php")
            {
                var body = Encoding.ASCII.GetBytes(DateTime.Now.AddHours(offset).ToString("d/M/yyyy H:m:s", CultureInfo.InvariantCulture));
                response.ContentType = "text/plain";
                response.OutputStream.Write(body, 0, body.Length);
            }
            else response.StatusCode = 404;
            response.Close();
        }
    }
}
