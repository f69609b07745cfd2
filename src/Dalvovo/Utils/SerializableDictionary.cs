using System.Collections.Generic;

namespace Dalvovo.Utils
{
    /// <summary>
    /// A dictionary kept on assets, filled in the editor.
    /// </summary>
    [System.Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
