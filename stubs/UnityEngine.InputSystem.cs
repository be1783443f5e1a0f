// Stands in for Unity's Input System: an action reads what the device holds, set by the example and tests.
using System.Collections.Generic;

namespace UnityEngine.InputSystem;

public class InputAction
{
    public static readonly Dictionary<string, object> device = new();
    readonly string name;
    bool enabled;

    public InputAction(string name) => this.name = name;

    public void Enable() => enabled = true;

    public T ReadValue<T>() where T : struct => enabled && device.TryGetValue(name, out var value) ? (T)value : default;

    /// <summary>
    /// The Input System derives started from the phase; here it is a settable field.
    /// </summary>
    public struct CallbackContext
    {
        public bool started;
    }
}
