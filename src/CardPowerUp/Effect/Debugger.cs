/*
 * Declares a constant debugging flag, set to false, on an otherwise empty component.
 */
using UnityEngine;

namespace CardPowerUp.Effect
{
    public class Debugger : MonoBehaviour
    {
        //-- Setting --
        internal const bool isDebug = false; //デバッグするかどうか
    }
}
