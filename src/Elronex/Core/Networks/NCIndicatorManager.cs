using Elronex.Core.Helpers;
using UnityEngine;

namespace Elronex.Core.Networks
{
    /// <summary>
    /// The network indicator: busy while a request runs, then the warning or error view when the
    /// request ended that way, until the next request.
    /// </summary>
    public class NCIndicatorManager : Singleton<NCIndicatorManager>
    {
        [SerializeField] private GameObject loadingView;
        [SerializeField] private GameObject warningView;
        [SerializeField] private GameObject errorView;

        public void Enable()
        {
            loadingView.SetActive(true);
            warningView.SetActive(false);
            errorView.SetActive(false);
        }

        public void Disable(RequestCallback callback)
        {
            loadingView.SetActive(false);
            warningView.SetActive(callback == RequestCallback.Warning);
            errorView.SetActive(callback == RequestCallback.Error);
        }
    }
}
