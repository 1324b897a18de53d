using System.Collections.Generic;
using UnityEngine;

/*
	Play the outro animations when closing the scene is requested
*/
public class CloseUITransition : MonoBehaviour
{
	[SerializeField]
	private List<UITransitionAnimation> _transitionList = new List<UITransitionAnimation>();


	// Lifecycle

	void Start ()
	{
		// The subscription happens only in Start. If AppNavigation is absent at that moment, the
		// outros never play.
		if( AppNavigation.Instance != null )
		{
			AppNavigation.Instance.OnCloseSceneRequested += OnClosedRequested;
		}
	}

	void OnDestroy ()
	{
		// A scene unloaded without a close request leaves no handler on the persistent navigator.
		if( AppNavigation.Instance != null )
		{
			AppNavigation.Instance.OnCloseSceneRequested -= OnClosedRequested;
		}
	}

	private void OnClosedRequested()
	{
		// The handler unsubscribes first, so each object plays its outros at most once.
		if( AppNavigation.Instance != null )
		{
			AppNavigation.Instance.OnCloseSceneRequested -= OnClosedRequested;
		}

		for( int i = 0; i < _transitionList.Count; i++ )
		{
			_transitionList[i].PlayOutroAnimation(null);
		}
	}
}
