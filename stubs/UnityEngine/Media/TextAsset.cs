// Stand-in for Unity: UnityEngine.TextAsset, a text file of the project. The host side builds one from its text.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
