namespace SydaTia.Game
{
	/// <summary>
	/// A reward that gives the amount; wheel rows name their handler class.
	/// </summary>
	public interface IBaseHandler
	{
		void handler(int amount, params object[] param);
	}
}
