// Stand-in for the content service behind https://content.example/api/entry/list (FeedController.RequestData):
// answers {"data":[...]} with the entries of data/entries.json that fit the requested profile, in file order.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    internal static class ContentList
    {
        /// <summary>
        /// filters is the comma list FeedController sends (face shape, skin tone, eye shape, eye colour, e.g.
        /// "face_round,skin_fair,eye_shape_almond,eye_color_blue"). An entry fits when each of its tags is among
        /// those values, or when it has no tags. The time parameter is not used.
        /// </summary>
        public static Reply Answer(string dataPath, string filters)
        {
            var wanted = new HashSet<string>((filters ?? "").Split(',').Select(f => f.Trim()));
            JArray entries = JArray.Parse(File.ReadAllText(Path.Combine(dataPath, "entries.json")));
            var data = new JArray(entries.Where(e => e["tags"] == null || e["tags"].All(t => wanted.Contains((string)t))));
            return Reply.Json(200, new JObject { ["data"] = data });
        }
    }
}
