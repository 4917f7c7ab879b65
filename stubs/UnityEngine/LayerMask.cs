// Stand-in for the Unity engine: LayerMask, one bit per layer, over a fixed table of layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        // The engine's own layers plus the ones the game names; the floor plane is on "Ground".
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Shop" };

        private int mask;

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;

        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                result |= layer >= 0 ? 1 << layer : 0;
            }
            return result;
        }
    }
}
