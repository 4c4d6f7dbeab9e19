/*
 * When Start runs, calls LocalizationManager.EnableChangingCultureInfo with true.
 */
using UnityEngine;

namespace I2.Loc
{
    public class AutoChangeCultureInfo : MonoBehaviour
    {
        public void Start()
        {
            LocalizationManager.EnableChangingCultureInfo(true);
        }
    }
}
