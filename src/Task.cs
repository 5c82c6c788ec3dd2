/*
 * Interface for any object with a single parameterless Execute method.
 */
using UnityEngine;

namespace Game {
    interface Task {
        void Execute();
    }
}
