using UnityEngine;

namespace Shared.Engine.UI
{
    /// <summary>
    /// Base of the components that hold a screen prefab's references for its view controller.
    /// </summary>
    public class ViewBase : MonoBehaviour
    {
    }
}
