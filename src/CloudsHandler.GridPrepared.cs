using Common.Signal;

namespace Game
{
    /// <summary>
    /// The clouds over the lot appear once its grid is ready, with a fresh pattern, unless the
    /// video settings turned them off.
    /// </summary>
    public partial class CloudsHandler
    {
        private void OnGridPrepared(ISignalParameters parameters)
        {
            quad.gameObject.SetActive(cloudsEnabled);
            ShowNewClouds(parameters);
        }
    }
}
