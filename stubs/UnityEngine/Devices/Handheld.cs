// Stand-in for Unity: UnityEngine.Handheld. No movie plays: the request is recorded in Host.Movies and
// logged, and the call returns at once.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode
    {
        Full,
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFit,
    }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor)
        {
            PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        }

        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Host.Movies.Add(path);
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
        }
    }
}
