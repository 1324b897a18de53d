// Stand-in for YouTube's https://www.youtube.com/get_video_info (YouTube.DoPlayVideo, VideoPlayerController.DoPlayVideo):
// answers a URL-encoded form whose url_encoded_fmt_stream_map lists the video's streams from data/videos.json.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    internal static class YouTubeInfo
    {
        /// <summary>
        /// The map is the streams joined by commas, each stream a URL-encoded form (itag, quality, type, url),
        /// and escaped once more as a value. An unknown id gets status=fail with a reason and no map.
        /// </summary>
        public static Reply Answer(string dataPath, string videoId)
        {
            JObject videos = JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "videos.json")));
            JArray streams = videoId == null ? null : videos[videoId] as JArray;
            string form;
            if (streams == null)
            {
                form = "status=fail&errorcode=100&reason=" + Uri.EscapeDataString("This video is unavailable.");
            }
            else
            {
                string map = string.Join(",", streams.Select(s => string.Join("&",
                    ((JObject)s).Properties().Select(p => p.Name + "=" + Uri.EscapeDataString((string)p.Value)))));
                form = "status=ok&video_id=" + Uri.EscapeDataString(videoId) + "&url_encoded_fmt_stream_map=" + Uri.EscapeDataString(map);
            }
            return Reply.Text(200, form, "application/x-www-form-urlencoded");
        }
    }
}
