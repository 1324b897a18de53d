// Replacement for the Unity UI Extensions plug-in: the horizontal page snap, reduced to the page
// index the scripts read (the host side sets it as the user's swipes would).
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int _currentPage;
    }
}
