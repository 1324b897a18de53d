// Stand-in for Unity: UnityEngine.Canvas and UnityEngine.CanvasGroup. Nothing is rendered or laid out.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>No layout pass exists here (see AspectRatioFitter), so there is nothing to update.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
