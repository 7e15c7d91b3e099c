using UnityEngine;

namespace TelneFen
{
	// Keeps its object unseen: the renderers of the object and its children are switched off when it starts.
	// The preloaded manager strips it from its copies (before they start) so they are drawn once and cached.
	public class Hider : MonoBehaviour
	{
		void Start()
		{
			foreach (Renderer rend in GetComponentsInChildren<Renderer>(true))
			{
				rend.enabled = false;
			}
		}
	}
}
