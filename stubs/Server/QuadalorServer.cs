// Stand-in for the correction service that Quadalor_Common.Core.Service calls: a small HTTP server on
// loopback. Sign-in is a plain stand-in (any non-empty account gets a token, which later calls must carry);
// answers are computed from what is sent and what it has stored, never fixed replies.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace Stubs.Server
{
    public partial class QuadalorServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        private readonly string basePath;

        private readonly Dictionary<string, Func<NameValueCollection, object>> routes = new Dictionary<string, Func<NameValueCollection, object>>();

        /// <summary>token → account name</summary>
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        /// <summary>The mistake types the service offers, as the add-in's mistakeTypes.json holds them; whoever starts the server sets them.</summary>
        public string MistakeTypes { get; set; } = "{\"code\":200,\"data\":{\"list\":[],\"listNew\":[]}}";

        /// <summary>Serves the API under prefix, e.g. http://127.0.0.1:5080/api/.</summary>
        public QuadalorServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            basePath = new Uri(prefix).AbsolutePath;
            Route("user/login", form => Login(form["account"]));
            Route("user/logout", form => sessions.Remove(form["token"]) ? Ok(null) : Fail(401, "token 不存在"));
            Route("customWord/get", form => Authorized(form, user => Ok(new { list = Words(user, form["word_type"], form["keyword"]) })));
            Route("account/equities", form => Authorized(form, user => Ok(new { CharacterResidue = 0, ShowEquities = false })));
            RouteCorrection();
            RouteCustomWords();
            RouteHistory();
            RouteAccount();
            RouteMistakeTypes();
            RouteFiles();
        }

        // Each job's endpoints live in a file of their own (QuadalorServer.<Job>.cs).
        partial void RouteCorrection();

        partial void RouteCustomWords();

        partial void RouteHistory();

        partial void RouteAccount();

        partial void RouteMistakeTypes();

        partial void RouteFiles();

        public void Route(string path, Func<NameValueCollection, object> handler)
        {
            routes[path] = handler;
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static object Ok(object data) => new { code = 200, msg = "", data };

        public static object Fail(int code, string msg) => new { code, msg };

        private object Login(string account)
        {
            var token = SignIn(account);
            return token is null ? Fail(400, "请输入登录账号")
                : new { code = 200, msg = "", account = new { Id = account, Token = token, Name = account, Username = account, Version = VersionOf(account) } };
        }

        /// <summary>Opens a session for any non-empty account and returns its token.</summary>
        public string SignIn(string account)
        {
            if (string.IsNullOrEmpty(account))
            {
                return null;
            }
            var token = Guid.NewGuid().ToString("N");
            lock (sessions)
            {
                sessions[token] = account;
            }
            return token;
        }

        /// <summary>Runs handler for the account the form's token belongs to; an unknown token is refused.</summary>
        public object Authorized(NameValueCollection form, Func<string, object> handler)
        {
            string user;
            lock (sessions)
            {
                if (!sessions.TryGetValue(form["token"] ?? "", out user))
                {
                    return Fail(500, "token 已过期");
                }
            }
            return handler(user);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    var form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                    var path = context.Request.Url.AbsolutePath.Substring(basePath.Length).Trim('/');
                    object answer = routes.TryGetValue(path, out var handler) || TryPrefix(path, form, out handler) ? handler(form) : Fail(404, "no api " + path);
                    var file = answer as FileAnswer;
                    var bytes = file?.Content ?? answer as byte[] ?? System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                    context.Response.ContentType = file?.ContentType ?? "application/json; charset=utf-8";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
        }
    }
}
