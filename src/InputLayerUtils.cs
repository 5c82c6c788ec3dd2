using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The stack of input layers. While a layer is pushed, only input processors of the top layer
    /// read input; with none pushed, the processors of the base layer (no name) do.
    /// </summary>
    public static class InputLayerUtils
    {
        private static readonly List<string> LAYERS = new List<string>();

        public static void PushInputLayer(string layerName)
        {
            LAYERS.Add(layerName);
        }

        /// <summary>
        /// Removes the topmost entry of that name.
        /// </summary>
        public static void PopInputLayer(string layerName)
        {
            int index = LAYERS.LastIndexOf(layerName);
            if (index >= 0)
            {
                LAYERS.RemoveAt(index);
            }
        }

        public static bool IsActive(string layerName)
        {
            string top = LAYERS.Count == 0 ? string.Empty : LAYERS[LAYERS.Count - 1];
            return top == (layerName ?? string.Empty);
        }
    }
}
