// Stand-in for Unity: UnityEngine.Resources. The project has no Resources folder here, so nothing loads.
namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Null: no asset sits under a Resources folder.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return null;
        }

        /// <summary>Nothing is cached, so the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}
