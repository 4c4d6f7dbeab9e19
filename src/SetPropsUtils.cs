 /*
  * Assigns a color and invokes onSet only when some channel differs exactly; the warning is logged
  * on every call, changed or not.
  */
 using UnityEngine;
using UnityEngine.Events;

public static class SetPropsUtils
{
    public static void SetColor(
        ref Color currentValue,
        Color newValue,
        UnityAction onSet)
    {
        Debug.LogWarning("Setting color...");
        if (currentValue.r == newValue.r
            && currentValue.g == newValue.g
            && currentValue.b == newValue.b
            && currentValue.a == newValue.a)
            return;

        currentValue = newValue;
        onSet();
    }

}
