using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace SpriteTest
{
	/// <summary>
	/// Shows the level that comes next, then starts it; past the level generator it returns to the
	/// level grid.
	/// </summary>
	public class LevelTransition : Scene
	{
		~LevelTransition()
		{
			RemoveAllChildren(true);
			font.Dispose();
			fontmap.Dispose();
		}
		
		private Label levelnum;
		private Font font;
		private FontMap fontmap;
		private int stage;
		private int frames;
		
		public LevelTransition(int stage)
		{
			this.stage = stage;
			font = new Font(FontAlias.System, 32, FontStyle.Regular);
			fontmap = new FontMap(font, 512);
			levelnum = new Label("Level " + stage, fontmap);
			levelnum.Position = new Vector2(400, 272);
			AddChild(levelnum);
			ScheduleUpdate();
		}
		
		public override void Update(float dt)
		{
			frames++;
			
			// The next level's number stays on the screen for 120 frames.
			if(frames == 120)
			{
				if(stage > 51)
				{
					Director.Instance.ReplaceScene(new LevelSelect(stage));
				}
				else
				{
					Director.Instance.ReplaceScene(new MainGame(stage));
				}
			}
		}
	}
}
