using System;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    /// <summary>
    /// Filled from AnnotateImageResponse.error when the service reports a failure for that image.
    /// </summary>
    [Serializable]
	public class Status
	{
		//The status code, which should be an enum value of
		//[google.rpc.Code][google.rpc.Code].
		public double code;

		//A developer-facing error message, which should be in English. Any
		//user-facing error message should be localized and sent in the
		//[google.rpc.Status.details][google.rpc.Status.details] field, or localized
		//by the client.
		public string message;

		//A list of messages that carry the error details.  There will be a
		//common set of message types for APIs to use.
		public object[] details;
	}
}
