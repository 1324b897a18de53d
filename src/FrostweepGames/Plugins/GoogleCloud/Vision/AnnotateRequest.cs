/*
 * Groups the features, image and image context for one annotation request.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    public class AnnotateRequest
	{
		public List<Feature> features;
		public Image image;
		public ImageContext context;
	}
}
