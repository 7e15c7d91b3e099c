using UnityEngine;

namespace EldaDor.UI
{
	// Swipes on a button: a long swipe calls nextSwipMethod (rightwards) or prevSwipMethod (leftwards) on scriptTocall.
	[RequireComponent(typeof(UIButton))]
	public class UIButtonGestureDetection : MonoBehaviour
	{
		public MonoBehaviour scriptTocall;
		public string nextSwipMethod;
		public string prevSwipMethod;

		void Start()
		{
			GetComponent<UIButton>().AddInputDelegate(OnInput);
		}

		void OnInput(ref POINTER_INFO ptr)
		{
			if (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE && ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
				return;
			Vector3 swipe = ptr.devicePos - ptr.origPos;
			if (scriptTocall != null && swipe.magnitude > SnowboardConst.LONG_SWIPE_DX)
				scriptTocall.Invoke(swipe.x >= 0f ? nextSwipMethod : prevSwipMethod, 0f);
		}
	}
}
