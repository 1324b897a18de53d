// Stand-in for Unity: UnityEngine.Canvas and UnityEngine.CanvasGroup.
// Nothing is rendered; a canvas update applies the layout components (AspectRatioFitter).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>Applies pending layout now instead of at the end of the frame's updates.</summary>
        public static void ForceUpdateCanvases()
        {
            UI.AspectRatioFitter.ApplyAll();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
