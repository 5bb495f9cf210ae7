using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// The gameplay camera and the size of the screen in world units.
	/// </summary>
	[TMonoSingleton("[Game]/GameCamMgr")]
	public class GameCamMgr : TMonoSingleton<GameCamMgr>
	{
		public Camera gameplayCamera
		{
			get { return Camera.main; }
		}

		public float ScreenHeight
		{
			get { return gameplayCamera.orthographicSize * 2; }
		}

		public float ScreenWidth
		{
			get { return ScreenHeight * Screen.width / Screen.height; }
		}
	}
}
