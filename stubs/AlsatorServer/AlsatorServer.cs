// Replacement of the Alsator server API for running the app here: serves what the app's agents,
// Downloader and log upload call, computed from a data folder (catalogue.json and its files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Controllers;
using Alsator.ClientApps.Core.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlsatorServer
{
    public static class Program
    {
        private static string _dataFolder;
        private static string _devicesFile;
        private static JArray _catalogue;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono AlsatorServer.exe DATA_FOLDER [PORT]");
                return 2;
            }
            _dataFolder = Path.GetFullPath(args[0]);
            _devicesFile = Path.Combine(_dataFolder, "registered-devices.txt");
            _catalogue = JArray.Parse(File.ReadAllText(Path.Combine(_dataFolder, "catalogue.json")));
            // The PSL provider comes from the core itself, so both sides share one format.
            BootStrapper.Initialize();

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://*:{0}/api/v1/", args.Length > 1 ? args[1] : "80"));
            listener.Start();
            Console.WriteLine("Alsator server replacement listening on {0}", listener.Prefixes.First());
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Serve(context.Request, context.Response);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("failed: {0}", exception.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private static void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.Substring("/api/v1/".Length).TrimEnd('/');
            Console.WriteLine("{0} {1}", request.HttpMethod, request.Url.PathAndQuery);
            if (path == "device/ping")
            {
                Reply(response, 200, "\"pong\"");
            }
            else if (path == "device/registerdeviceapp" && request.HttpMethod == "POST")
            {
                var deviceKey = Guid.NewGuid().ToString("N");
                File.AppendAllText(_devicesFile, deviceKey + Environment.NewLine);
                Reply(response, 201, JsonConvert.SerializeObject(new { DeviceKey = deviceKey, AccountKey = Guid.NewGuid().ToString("N") }));
            }
            else if (path.StartsWith("image/get/"))
            {
                var entry = _catalogue.FirstOrDefault(e => (string)e["Movie"]["Key"] == path.Substring("image/get/".Length));
                if (entry == null)
                {
                    Reply(response, 404, "unknown movie");
                    return;
                }
                Reply(response, 200, File.ReadAllBytes(DataFile(entry, "Poster")), "image/png");
            }
            else if (path == "download/validate" || path == "download/movie")
            {
                var cookie = request.Cookies[SecurityController.DeviceCookieKey];
                if (cookie == null || !File.Exists(_devicesFile) || !File.ReadAllLines(_devicesFile).Contains(cookie.Value))
                {
                    Reply(response, 401, "device not registered");
                    return;
                }
                var entry = _catalogue.FirstOrDefault(e => (string)e["Code"] == request.QueryString["key"] && (string)e["Mobile"] == request.QueryString["mno"]);
                if (entry == null)
                {
                    Reply(response, 404, "unknown download code");
                    return;
                }
                if (path == "download/validate")
                {
                    var movie = (JObject)entry["Movie"].DeepClone();
                    movie["FileSizeInBytes"] = new FileInfo(DataFile(entry, "Media")).Length;
                    Reply(response, 200, movie.ToString());
                }
                else
                {
                    SendMovie(response, (string)entry["Movie"]["Key"], DataFile(entry, "Media"));
                }
            }
            else if (path == "log/record" && request.HttpMethod == "POST")
            {
                var body = new StreamReader(request.InputStream).ReadToEnd();
                File.AppendAllText(Path.Combine(_dataFolder, "log-record.txt"), body + Environment.NewLine);
                Console.WriteLine("log: {0}", body);
                Reply(response, 200, "{}");
            }
            else
            {
                Reply(response, 404, "not found");
            }
        }

        /// <summary>
        /// Sends the media file with every chunk that MovieFileStream decrypts PSL-encrypted.
        /// </summary>
        private static void SendMovie(HttpListenerResponse response, string movieKey, string mediaPath)
        {
            var psl = new SecurityController(null, null, null, null).GetPslMovieEncryptionProvider(movieKey);
            using (var media = File.OpenRead(mediaPath))
            {
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = media.Length;
                var chunk = new byte[Constants.ChunkSize];
                int read;
                for (var blockIndex = 0; (read = media.Read(chunk, 0, chunk.Length)) > 0; blockIndex++)
                {
                    var data = read < chunk.Length ? chunk.Take(read).ToArray() : chunk;
                    if (!MovieFileStream.IsStartBlock(blockIndex, media.Length) && !MovieFileStream.IsEndBlock(blockIndex, media.Length))
                    {
                        data = psl.Encrypt(data, blockIndex);
                    }
                    response.OutputStream.Write(data, 0, data.Length);
                }
            }
        }

        private static string DataFile(JToken entry, string name)
        {
            return Path.Combine(_dataFolder, (string)entry[name]);
        }

        private static void Reply(HttpListenerResponse response, int status, string body)
        {
            Reply(response, status, Encoding.UTF8.GetBytes(body), "application/json");
        }

        private static void Reply(HttpListenerResponse response, int status, byte[] body, string contentType)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
