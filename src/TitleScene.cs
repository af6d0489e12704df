/*
 * Title screen that blinks the pressx sprite and replaces itself with level select, cursor on
 * level 1, when Cross is pressed or the screen is touched.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace SpriteTest
{
	public class TitleScene : Scene
	{
		~TitleScene()
		{
			title_textinfo.Dispose();
			pressx_textinfo.Dispose();
			RemoveAllChildren(true);
		}
		
		private TextureInfo title_textinfo;
		private TextureInfo pressx_textinfo;
		private SpriteTile pressx;
		private SpriteTile titlescreen;
		private int blink;
		
		public TitleScene()
		{
			title_textinfo = new TextureInfo("/Application/assets/title.png");
			pressx_textinfo = new TextureInfo("/Application/assets/pressx.png");
			titlescreen = new SpriteTile(title_textinfo);
			pressx = new SpriteTile(pressx_textinfo);
			pressx.Position = new Vector2(380, 100);
			AddChild(titlescreen);
			AddChild(pressx);
			ScheduleUpdate();
		}
		
		public override void Update(float dt)
		{
			GamePadData gamePadData = GamePad.GetData(0);
			List<TouchData> touches = Touch.GetData(0);
			
			// blink runs 0–79: the sprite shows while blink is 0–39 and hides while it is 40–79,
			// so each phase lasts 40 updates; reaching 80 resets it to 0.
			blink++;
			
			if (blink>=80)
			{
				blink = 0;	
			}
			
			if (blink<40)
			{
				pressx.Visible = true;	
			}
			else
			{
				pressx.Visible = false;	
			}
			
			if((gamePadData.Buttons & GamePadButtons.Cross) != 0)
            {                                                    
				if(Director.Instance.CurrentScene.IsRunning)                    
				{                                                
					Director.Instance.ReplaceScene(new LevelSelect(1));
				}
            }
			
			if(touches.Count > 0)
            {                                                    
				// In the mapping LevelSelect uses, X = -0.5 is the screen's left edge, so only
				// touches to the right of it count.
				if(touches[0].X > -0.5f)                    
				{                                                
					if(Director.Instance.CurrentScene.IsRunning)                    
					{                                                
						Director.Instance.ReplaceScene(new LevelSelect(1));
					}
				}
            }
		}
	}
}
