/*
 * Holds one reply's body, its error text and the index that tags its request.
 */
namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    public class NetworkResponse
	{
		public long netPacketIndex;
		public string response;
		public string error;

		public NetworkResponse(string resp, string err, long index)
		{
			netPacketIndex = index;
			response = resp;
			error = err;
		}
	}
}
