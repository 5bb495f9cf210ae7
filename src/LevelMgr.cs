/*
 * Holds the current LevelState, which starts as Playing and can be set by any caller.
 */
using Qarth;

namespace SydaTia.Game
{
	public class LevelMgr : TSingleton<LevelMgr>
	{
		private LevelState m_LevelState = LevelState.Playing;

		public LevelState LevelState
		{
			get { return m_LevelState; }
			set { m_LevelState = value; }
		}
	}
}
