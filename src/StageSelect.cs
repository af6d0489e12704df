/*
 * Shows the how-to-play image; pressing Circle pops it off the director's scene stack and resumes
 * the director.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace SpriteTest
{
	public class StageSelect : Scene
	{
		private static GraphicsContext graphics;
		
		~StageSelect()
		{
			howto_textinfo.Dispose();
			RemoveAllChildren(true);
		}
		
		private TextureInfo howto_textinfo;
		private SpriteTile howtoplay;
		
		public StageSelect()
		{
			howto_textinfo = new TextureInfo("/Application/assets/howto.png");
			howtoplay = new SpriteTile(howto_textinfo);
			AddChild(howtoplay);
			ScheduleUpdate();
		}
		
		
		public override void Update(float dt)
		
        {
			GamePadData gamePadData = GamePad.GetData(0);
			
			// Circle is checked on every update with no delay counter.
			if((gamePadData.Buttons & GamePadButtons.Circle) != 0)
			{
				Director.Instance.PopScene();
				Director.Instance.Resume();
			}
			
			
		}
	}
}
