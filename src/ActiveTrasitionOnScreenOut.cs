using System.Collections.Generic;
using UnityEngine;

public class ActiveTrasitionOnScreenOut : MonoBehaviour
{
    public List<UITransitionAnimation> transitionList= new List<UITransitionAnimation>();

    void Start()
    {
        // AppNavigation.Instance must already exist when Start runs.
        AppNavigation.Instance.OnCloseSceneRequested += OnCloseTransitionRequested;
    }

    private void OnCloseTransitionRequested()
    {
        // Unsubscribes on the first request, so the outros play only once.
        AppNavigation.Instance.OnCloseSceneRequested -= OnCloseTransitionRequested;
        for (int i = 0; i < transitionList.Count; i++)
        {
            transitionList[i].PlayOutroAnimation(null);
        }
    }

    private void OnDestroy()
    {
        // A scene unloaded without a close request must not leave this handler on the persistent
        // navigator.
        AppNavigation.Instance.OnCloseSceneRequested -= OnCloseTransitionRequested;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
