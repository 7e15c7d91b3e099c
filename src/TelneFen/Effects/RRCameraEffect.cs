using System;
using UnityEngine;

namespace TelneFen.Effects
{
	// A camera effect a level can switch on: ApplyEffect puts it on the camera.
	[Serializable]
	public abstract class RRCameraEffect
	{
		public bool IsEnabled = true;

		public abstract void ApplyEffect(Camera effectCamera);
	}
}
