/*
 * Builds share links for Facebook and Twitter with each argument URL-escaped, then opens them
 * through Application.OpenURL. A null or empty optional argument adds no parameter.
 */
using UnityEngine;

public class BasicSocialShare
{

	public static void Facebook(string websiteUrl, string imageUrl = null)
	{
		string url = "http://www.facebook.com/sharer.php?s=100";
		url += "&p[url]=" + WWW.EscapeURL(websiteUrl);
		if (!string.IsNullOrEmpty(imageUrl))
		{
			url += "&p[images][0]=" + WWW.EscapeURL(imageUrl);
		}

		Application.OpenURL(url);
	}

	public static void Twitter(string message, string websiteUrl = null)
	{
		string url = "http://twitter.com/intent/tweet";
		url += "?text=" + WWW.EscapeURL(message);
		if (!string.IsNullOrEmpty(websiteUrl))
		{
			url += "&url=" + WWW.EscapeURL(websiteUrl);
		}

		Application.OpenURL(url);
	}
}
