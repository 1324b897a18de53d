using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Awake run in the editor too. Without ApplyInEditMode it returns there
/// and applies only in play mode.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	public bool ApplyInEditMode = false;

	/// <summary>
	/// 3000 is Unity's Transparent queue.
	/// </summary>
	[SerializeField]
	protected int[] m_queues = new int[] { 3000};

	protected void Awake ()
	{
		if (!ApplyInEditMode && !Application.isPlaying)
		{
			return;
		}

		Material[] mats = GetComponent<Renderer> ().materials;
		for (int i = 0; i < mats.Length && i < m_queues.Length; i++) {
			mats [i].renderQueue = m_queues [i];
		}
	}

}
