/*
 * Enumerates two basketball actions, pass and shoot.
 */
using UnityEngine;

namespace Game {
    public enum BasketballAction {
        PASS,
        SHOOT
    }
}
