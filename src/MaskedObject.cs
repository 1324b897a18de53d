/*
 * Sets the render queue of this renderer's materials by index from m_queues, stopping at the
 * shorter array.
 */
using UnityEngine;

[AddComponentMenu("Rendering/MaskedObject")]
public class MaskedObject : MonoBehaviour
{
	public bool ApplyInEditMode = false;

	[SerializeField]
	protected int[] m_queues = new int[] { 3000};

	protected void Awake ()
	{
		if (ApplyInEditMode && !Application.isPlaying)
		{
			return;
		}

		// Renderer.materials returns this renderer's own material instances, so shared materials
		// keep their queues.
		Material[] mats = GetComponent<Renderer> ().materials;
		for (int i = 0; i < mats.Length && i < m_queues.Length; i++) {
			mats [i].renderQueue = m_queues [i];
		}
	}

}
