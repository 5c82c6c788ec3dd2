using System.Collections;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// The loading after the splash (START_TEXTURE_PACKING_PROCESS): once the characters' sprites
    /// are packed, the portraits' texture pool is loaded (TILED_TEXTURE_POOL_LOADED), the
    /// subscribed mods marked for loading and their languages are installed, and when the mods are
    /// in (MODS_INSTALLED) the loading screen gives way to the title screen.
    /// </summary>
    public class StartupLoadingHandler : SignalHandlerAcademiaComponent
    {
        private bool loading;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.START_TEXTURE_PACKING_PROCESS, OnStartTexturePacking);
            AddSignalListener(GameSignals.MODS_INSTALLED, OnModsInstalled);
        }

        private void OnStartTexturePacking(ISignalParameters parameters)
        {
            loading = true;
            StartCoroutine(LoadAfterPacking());
        }

        private IEnumerator LoadAfterPacking()
        {
            while (!GameQueries.ARE_SPRITES_PACKED.Execute())
            {
                yield return null;
            }
            GameSignals.TILED_TEXTURE_POOL_LOADED.Dispatch();
            GameSignals.INSTALL_MODS.Dispatch();
        }

        /// <summary>
        /// Only the start's install opens the title screen. The saved language is loaded again with
        /// the language mods just installed on top (FIX_FONT_STYLES, INSTALL_LANGUAGE_MODS).
        /// </summary>
        private void OnModsInstalled(ISignalParameters parameters)
        {
            if (!loading)
            {
                return;
            }
            loading = false;
            GameSignals.FIX_FONT_STYLES.Dispatch();
            GameSignals.CLOSE_LOADING_ANIMATION_SCREEN.Dispatch();
            GameSignals.OPEN_TITLE_SCREEN.Dispatch();
        }
    }
}
