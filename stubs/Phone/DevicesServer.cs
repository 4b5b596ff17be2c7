/*
 * Stand-in for the devices web service, on http://localhost:5080/ as AppResources names it. It
 * answers GET /device/{address} with the registration record kept for that address in
 * devices.json, and GET /upgradability/{serial} with whether that serial is listed as upgradable.
 * Anything else is 404. With COMPANION_OFFLINE=1 it drops each connection unanswered.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace PhoneStandIn
{
    public class DevicesServer : IDisposable
    {
        public const string Prefix = "http://localhost:5080/";
        readonly HttpListener listener = new HttpListener();
        readonly JObject data;

        public DevicesServer(string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                // A phone without a network does not reach the service: the connection drops.
                if (Environment.GetEnvironmentVariable("COMPANION_OFFLINE") == "1") { context.Response.Abort(); continue; }
                var (status, body) = Answer(context.Request.Url.AbsolutePath);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public (int, string) Answer(string path)
        {
            var parts = path.Trim('/').Split('/');
            if (parts.Length == 2 && parts[0] == "device")
            {
                var record = data["devices"]?[Uri.UnescapeDataString(parts[1]).ToUpperInvariant()];
                return record == null ? (404, "{}") : (200, record.ToString());
            }
            if (parts.Length == 2 && parts[0] == "upgradability")
            {
                bool eligible = data["upgradable"] is JArray list && list.ToObject<string[]>().Contains(Uri.UnescapeDataString(parts[1]));
                return (200, new JObject { ["UpgradeEligible"] = eligible }.ToString());
            }
            return (404, "{}");
        }

        public void Dispose() => listener.Close();
    }
}
