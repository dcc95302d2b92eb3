/*
 * Empty component with no behaviour of its own.
 */
using CardPowerUp.Effect;
using UnityEngine;

namespace CardPowerUp.Effect
{
    public class MaterialCardController : MonoBehaviour
    {
        public MaterialCardController() { }
    }
}
