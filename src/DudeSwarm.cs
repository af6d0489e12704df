namespace SpriteTest
{
	/// <summary>
	/// Swarm mode: the level scene at stage 52, where the enemies are most.
	/// </summary>
	public class DudeSwarm : MainGame
	{
		public DudeSwarm() : base(52)
		{
		}
	}
}
