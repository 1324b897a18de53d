using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is responsible for playing a YouTube video on any device
/// Keep in mind that the player will take over your whole screen and playback will automatically terminate if the user taps.
/// 
/// Keep in mind that it will not work in the editor.
/// </summary>
public static class YouTube
{
	public static IEnumerator DoPlayVideo(string videoId)
	{
		// compose the url
		var infoUrl = string.Format("https://www.youtube.com/get_video_info?&video_id={0}", videoId);

		// fetch video configuration from YouTube server
		var www = new WWW(infoUrl);
		yield return www;

		// parse response from YouTube
		var response = ParseMap(www.text, '&', '=');
		www.Dispose();

		
		// loookup available streams
		if (response.ContainsKey("url_encoded_fmt_stream_map"))
		{
			// Each comma-separated entry is itself an &-separated map for one stream.
			var streamList = response["url_encoded_fmt_stream_map"].Split(new[] { ',' });
			foreach (var stream in streamList)
			{
				var streamMap = ParseMap(stream, '&', '=');

				// Only itag "18" is played. If no stream has it, nothing plays and the coroutine
				// ends quietly; an entry without "itag" is passed over.
				if (streamMap.TryGetValue("itag", out var itag) && itag == "18")
				{
					Handheld.PlayFullScreenMovie(streamMap["url"], Color.black);

					// on ios there is a small delay before player shows up
					if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						yield return new WaitForSeconds(0.5f);
					}

					// Playback starts from the first matching stream only.
					yield break;
				}
			}
		}
	}

	/// <summary>
	/// Parse the specified input into a dictionary.
	/// </summary>
	/// <param name="input">Input.</param>
	/// <param name="lineSeparator">Line separator.</param>
	/// <param name="kvSeparator">Key value separator.</param>
	private static Dictionary<string, string> ParseMap(string input, char lineSeparator, char kvSeparator)
	{
		var response = new Dictionary<string, string>();

		var lines = input.Split(new[] { lineSeparator });
		foreach (var line in lines)
		{
			// A segment without the separator (an empty or failed reply has one) is skipped, and a
			// repeated key makes Add throw.
			var index = line.IndexOf(kvSeparator);
			if (index < 0)
			{
				continue;
			}
			// Values are URL-unescaped, while keys are kept as is.
			response.Add(line.Substring(0, index), WWW.UnEscapeURL(line.Substring(index + 1)));
		}

		return response;
	}
}
