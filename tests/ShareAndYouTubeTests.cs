/*
 * Checks video lookups and social share links. Host.HostMap sends requests for the listed hosts to
 * a local WebServicesServer. The YouTube and VideoPlayerController coroutines run through
 * CoroutineTools, and Then counts how many have finished so StepUntil knows when to stop. Played
 * URLs and opened links are read back from Host.Movies and Host.OpenedUrls.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using VideoPlayerControls.SeparatedUI;
using WebServices;
using Xunit;

public class ShareAndYouTubeTests : HostTest
{
    /// <summary>
    /// Yields the wrapped routine and then runs the callback, so a test can count finished
    /// coroutines even when they play nothing.
    /// </summary>
    private static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }

    [Fact]
    public void YouTubePlaysTheItag18StreamOfAKnownVideoAndNothingForAnUnknownOne()
    {
        using (WebServicesServer server = new WebServicesServer())
        {
            server.Start(0);
            Host.HostMap = "content.example,media.example,vision.googleapis.com,www.youtube.com=" + server.BaseUrl;
            int done = 0;
            CoroutineTools.StartCoroutine(Then(YouTube.DoPlayVideo("mirrorTip01"), () => done++));
            Assert.True(StepUntil(() => done == 1));
            // A known id is expected to play exactly one movie, the media.example URL.
            Assert.Equal(new[] { "https://media.example/media/1.mp4" }, Host.Movies);

            CoroutineTools.StartCoroutine(Then(VideoPlayerController.DoPlayVideo("browsSteps2"), () => done++));
            Assert.True(StepUntil(() => done == 2));
            // The second path appends to the same list, so only its last entry is checked.
            Assert.Equal("https://media.example/media/8.mp4", Host.Movies.Last());

            // The list is cleared so the empty check below only covers the unknown-id lookups.
            Host.Movies.Clear();
            CoroutineTools.StartCoroutine(Then(YouTube.DoPlayVideo("noSuchVideo"), () => done++));
            CoroutineTools.StartCoroutine(Then(VideoPlayerController.DoPlayVideo("noSuchVideo"), () => done++));
            // The count reaching 4 shows both lookups for an unknown id finish rather than hang;
            // they should play nothing and log no exception line.
            Assert.True(StepUntil(() => done == 4));
            Assert.Empty(Host.Movies);
            Assert.DoesNotContain(Host.LogLines, line => line.StartsWith("Exception: "));
        }
    }

    [Fact]
    public void SocialShareOpensEscapedTwitterAndFacebookLinks()
    {
        // The expected URLs show the escaping: & ? : / and = become percent codes, a space becomes
        // +, and leaving out the optional second argument drops the url or image parameter.
        BasicSocialShare.Twitter("a&b?", "http://x/y");
        BasicSocialShare.Twitter("hi there");
        BasicSocialShare.Facebook("http://x/y?a=1&b=2", "http://x/i.png");
        BasicSocialShare.Facebook("http://x/y");
        Assert.Equal(new[]
        {
            "http://twitter.com/intent/tweet?text=a%26b%3F&url=http%3A%2F%2Fx%2Fy",
            "http://twitter.com/intent/tweet?text=hi+there",
            "http://www.facebook.com/sharer.php?s=100&p[url]=http%3A%2F%2Fx%2Fy%3Fa%3D1%26b%3D2&p[images][0]=http%3A%2F%2Fx%2Fi.png",
            "http://www.facebook.com/sharer.php?s=100&p[url]=http%3A%2F%2Fx%2Fy",
        }, Host.OpenedUrls);
    }
}
