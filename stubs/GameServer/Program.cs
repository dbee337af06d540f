// Stand-in for the game server: answers the game's API requests on 127.0.0.1 from the JSON files of a data folder.
//   dotnet GameServer.dll [port] [dataFolder]      (defaults: 8765 and the "data" folder beside the program)
// A request is a JSON object keyed by API name (e.g. {"user_info":{}, "present_list":{"offset":0,"limit":500}}).
// For each key the reply's api_return gets the "api_return" value of <dataFolder>/<key>.json, or {} when there is no file.
// The reply's envelope is error_code 10000, retry 0, is_enable_version true, is_review_version false, bundle_version "1",
// server_date_time (now) and season_decoration 0; any other top-level key of a data file (e.g. "error_code": 99999,
// "retry": 1, "is_enable_version": false) overrides that field of the envelope when its API is requested.
// A request field named like a plain (number, string, true/false) field of the api_return object is kept, as a server keeps
// what it is sent: the data file is rewritten with the sent value, which later replies carry (e.g. user_tutorial's step).
// Data files may hold // comments. A GET of a file name answers with that file of the data folder (a banner image), or 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class GameServer
{
    static readonly JsonDocumentOptions s_FileOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    /// <summary>The data folder the answers come from; it may be changed while the server runs.</summary>
    public static string DataFolder;

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
        Serve(port, args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(AppContext.BaseDirectory, "data"));
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ with data from " + DataFolder);
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        return 0;
    }

    /// <summary>Starts answering on 127.0.0.1:port, on a background thread.</summary>
    public static HttpListener Serve(int port, string dataFolder)
    {
        DataFolder = dataFolder;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var thread = new System.Threading.Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                try
                {
                    Answer(context, DataFolder);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                    Write(context.Response, 500, e.Message);
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string dataFolder)
    {
        if (context.Request.HttpMethod == "GET")
        {
            string file = Path.Combine(dataFolder, Path.GetFileName(context.Request.Url.AbsolutePath));
            Console.WriteLine("GET " + context.Request.Url.AbsolutePath + (File.Exists(file) ? "" : " (no such file)"));
            if (File.Exists(file)) Write(context.Response, 200, null, File.ReadAllBytes(file));
            else Write(context.Response, 404, "no such file in the data folder");
            return;
        }
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();

        JsonObject request;
        try
        {
            request = body.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(body) as JsonObject;
        }
        catch (JsonException)
        {
            request = null;
        }
        if (request == null)
        {
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " (not a JSON object)");
            Write(context.Response, 400, "the request is not a JSON object");
            return;
        }

        var reply = new JsonObject
        {
            ["error_code"] = 10000,
            ["retry"] = 0,
            ["is_enable_version"] = true,
            ["is_review_version"] = false,
            ["bundle_version"] = "1",
            ["server_date_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            ["season_decoration"] = 0,
        };
        var apiReturn = new JsonObject();
        foreach (var api in request)
        {
            JsonNode entry = new JsonObject();
            string path = Path.Combine(dataFolder, api.Key + ".json");
            if (File.Exists(path))
            {
                string text = File.ReadAllText(path);
                var file = JsonNode.Parse(text, null, s_FileOptions).AsObject();
                if (Keep(file["api_return"] as JsonObject, api.Value as JsonObject))
                    File.WriteAllText(path, Comments(text) + file.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
                foreach (var field in file)
                {
                    if (field.Key == "api_return")
                        entry = field.Value == null ? null : field.Value.DeepClone();
                    else
                        reply[field.Key] = field.Value == null ? null : field.Value.DeepClone();
                }
            }
            apiReturn[api.Key] = entry;
        }
        reply["api_return"] = apiReturn;

        Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + string.Join(",", Keys(request)) + " -> " + reply["error_code"]);
        Write(context.Response, 200, reply.ToJsonString());
    }

    /// <summary>Writes the sent values of the request's fields that name plain fields of the stored reply; true if one changed.</summary>
    static bool Keep(JsonObject stored, JsonObject sent)
    {
        bool changed = false;
        if (stored == null || sent == null) return false;
        foreach (var field in sent)
        {
            if (field.Value is JsonValue && stored[field.Key] is JsonValue && stored[field.Key].ToJsonString() != field.Value.ToJsonString())
            {
                stored[field.Key] = field.Value.DeepClone();
                changed = true;
            }
        }
        return changed;
    }

    static string Comments(string text)
    {
        var comments = new StringBuilder();
        foreach (var line in text.Split('\n'))
        {
            if (!line.TrimStart().StartsWith("//")) break;
            comments.Append(line.TrimEnd('\r')).Append('\n');
        }
        return comments.ToString();
    }

    static IEnumerable<string> Keys(JsonObject request)
    {
        foreach (var api in request)
            yield return api.Key;
    }

    static void Write(HttpListenerResponse response, int status, string text, byte[] file = null)
    {
        byte[] bytes = file ?? Encoding.UTF8.GetBytes(text);
        response.StatusCode = status;
        response.ContentType = file != null ? "application/octet-stream" : status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.OutputStream.Close();
    }
}
