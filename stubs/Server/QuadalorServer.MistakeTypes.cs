// Stand-in server, mistake types: the default selection each user saves.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Stubs.Server
{
    public partial class QuadalorServer
    {
        /// <summary>account → the mistake types it checks by default (ability, duplicate_content_number)</summary>
        private readonly Dictionary<string, object> mistakeTypeDefaults = new Dictionary<string, object>();

        partial void RouteMistakeTypes()
        {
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
    }
}
