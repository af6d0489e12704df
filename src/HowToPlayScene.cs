/*
 * Shows the credits image and, once about 50 updates have passed, returns to the level select
 * screen when any gamepad button is pressed, asking for the cursor on the credits tile (53).
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace SpriteTest
{
	public class HowToPlayScene : Scene
	{
		~HowToPlayScene()
		{
			credits_tinfo.Dispose();
			RemoveAllChildren(true);
		}
		
		private TextureInfo credits_tinfo;
		private SpriteTile credits;
		private int repeat;
		
		public HowToPlayScene()
		{
			credits_tinfo = new TextureInfo("/Application/assets/credits.png");
			credits = new SpriteTile(credits_tinfo);
			AddChild(credits);
			ScheduleUpdate();
		}
		
		public override void Update(float dt)
		{
			GamePadData gamePadData = GamePad.GetData(0);
			
			repeat++;
			
			// The counter holds at 50, so buttons are ignored for the first 50 updates and a
			// button still held from the previous screen does not close this one at once.
			if(repeat >= 50)
			{
				repeat = 50;
				
				if(gamePadData.Buttons != 0)                        
				{                                                   
					if(Director.Instance.CurrentScene.IsRunning)    
					{                                               
						Director.Instance.ReplaceScene(new LevelSelect(53));
					}
				}
			}
		}
	}
}
