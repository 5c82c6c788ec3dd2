/*
 * Enumerates two pet kinds, dog and cat.
 */
using UnityEngine;

namespace Game {
    public enum PetType {
        DOG,
        CAT
    }
}
