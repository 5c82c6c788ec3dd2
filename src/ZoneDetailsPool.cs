/*
 * Registers a provider so each REQUEST_REQUIRED_OBJECT_DISPLAY query takes a
 * "RequiredObjectDisplay" instance from the prefab pool.
 */
using Common;
using UnityEngine;

namespace Game {

  public class ZoneDetailsPool : AcademiaComponent {

    [SerializeField]
    private PrefabManager pool;

    private const string REQUIRED_OBJECT_DISPLAY_PREFAB = "RequiredObjectDisplay";

    void Awake() {
      Assertion.AssertNotNull(pool);
      GameQueries.REQUEST_REQUIRED_OBJECT_DISPLAY.RegisterProvider(a => pool.Request(REQUIRED_OBJECT_DISPLAY_PREFAB));
    }

  }

}
