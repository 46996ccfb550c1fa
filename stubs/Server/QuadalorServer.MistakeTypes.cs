// Stand-in server, mistake types: the types offered (MistakeTypes), with the default selection each user saves.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Server
{
    public partial class QuadalorServer
    {
        /// <summary>account → the mistake types it checks by default (ability, duplicate_content_number)</summary>
        private readonly Dictionary<string, object> mistakeTypeDefaults = new Dictionary<string, object>();

        partial void RouteMistakeTypes()
        {
            Route("mistakeType/get", form => MistakeTypesFor(form["token"]));
            Route("mistakeType/setDefault", form => Authorized(form, user =>
            {
                var defaulted = JsonConvert.DeserializeObject(form["defaulted"] ?? "");
                if (defaulted is null)
                {
                    return Fail(400, "defaulted 不能为空");
                }
                lock (mistakeTypeDefaults)
                {
                    mistakeTypeDefaults[user] = defaulted;
                }
                return Ok(defaulted);
            }));
        }

        /// <summary>
        /// MistakeTypes, with the saved default of the token's user applied: each type with abilities
        /// checked (IsChecked) when its first ability is in the saved list, punctuation (main_id 0) given
        /// the saved duplicate_content_number.
        /// </summary>
        private JObject MistakeTypesFor(string token)
        {
            var types = JObject.Parse(MistakeTypes);
            string user;
            object saved = null;
            lock (sessions)
            {
                sessions.TryGetValue(token ?? "", out user);
            }
            lock (mistakeTypeDefaults)
            {
                if (user is null || !mistakeTypeDefaults.TryGetValue(user, out saved))
                {
                    return types;
                }
            }
            var defaulted = (JToken)saved;
            var abilities = ((string)defaulted["ability"] ?? "").Split(',');
            foreach (var type in types.Descendants().OfType<JObject>().ToList())
            {
                if (type["ability_ids"] is JArray ids && ids.Count > 0)
                {
                    type["IsChecked"] = abilities.Contains((string)ids[0]);
                }
                else if ((int?)type["main_id"] == 0)
                {
                    type["duplicate_content_number"] = defaulted["duplicate_content_number"];
                }
            }
            return types;
        }
    }
}
