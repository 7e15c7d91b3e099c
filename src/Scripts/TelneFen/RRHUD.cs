using System;

namespace TelneFen
{
	// The on-screen display of a local player; it starts in the intro cinematic
	public abstract class RRHUD : RRFrameworkBehaviour
	{
		public event Action<RRController> OnControllerChanged;

		public bool isHUDCinematic = true;

		RRController controller = null;

		public RRController Controller
		{
			get { return controller; }
			set
			{
				controller = value;
				if (OnControllerChanged != null)
				{
					OnControllerChanged(controller);
				}
			}
		}

		public virtual void SkipCinematic()
		{
			isHUDCinematic = false;
		}

		public abstract void FadeInAndOut();

		public abstract void ClearScore();
	}
}
