using UnityEngine;

namespace EldaDor.UI
{
	// The game's own on-screen keyboard, for devices without a native one; PopUpController marks it done before it removes it.
	public class KeyboardController : MonoBehaviour
	{
		public bool done = false;
	}
}
