/*
 * Owns the persisted "show all mini panels" setting and the root view that appears only while zone
 * linking is open. The stored preference seeds the toggle, and a query exposes the current value.
 * Changing the value saves it and broadcasts a visibility refresh.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game {

  public class ShowZoneLinkMiniPanelsHandler : SignalHandlerAcademiaComponent {
    private const string PLAYER_PREFS_KEY = "Academia.ShowAllZoneLinkInfo";

    [SerializeField]
    private GameObject rootView;

    [SerializeField]
    private Toggle toggle;

    private bool showAll;

    protected override void Awake() {
      base.Awake();
      Common.Assertion.AssertNotNull(rootView);
      Common.Assertion.AssertNotNull(toggle);
      if (PlayerPrefs.HasKey(PLAYER_PREFS_KEY)) {
        // Any stored value above zero means show all; when there is no key, 0 is written and the
        // flag stays false.
        showAll = PlayerPrefs.GetInt(PLAYER_PREFS_KEY) > 0;
        toggle.isOn = showAll;
      } else {
        PlayerPrefs.SetInt(PLAYER_PREFS_KEY, 0);
        toggle.isOn = false;
      }
      rootView.Deactivate();
      AddSignalListener(GameSignals.OPEN_ZONE_LINK, OnZoneLinkOpened);
      AddSignalListener(GameSignals.CLOSE_ZONE_LINK, OnZoneLinkClosed);
      GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.RegisterProvider(a => showAll);
    }

    private void OnZoneLinkOpened(ISignalParameters parameters) {
      rootView.Activate();
    }

    private void OnZoneLinkClosed(ISignalParameters parameters) {
      rootView.Deactivate();
    }

    public bool ToggleValue {
      set {
        showAll = value;
        // Saved as 1 or 0, so the check in Awake reads it back as true or false.
        PlayerPrefs.SetInt(PLAYER_PREFS_KEY, showAll ? 1 : 0);
        GameSignals.APPLY_ZONE_LINK_MINI_PANELS_VISIBILITY.Dispatch();
      }
    }

  }

}
