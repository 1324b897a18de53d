/*
 * Holds one file-system entry's path, name and type, with type starting UNKNOWN.
 */
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    public class SystemItem
	{
		public string path;
		public string name;
		public Enumerators.SystemItemType type;

		public SystemItem()
		{
			type = Enumerators.SystemItemType.UNKNOWN;
		}
	}
}
