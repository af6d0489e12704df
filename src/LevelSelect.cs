/*
 * Level select screen. It reads the unlocked level count and the chosen character from text files
 * under /Documents, each defaulting to 1. It draws 53 tiles, caves for unlocked levels and locks
 * for the rest. Update reads gamepad and touch input only on updates where the repeat counter
 * reaches 10. It moves the cursor within 1..unlocked and cycles characters with L and R. On Cross,
 * or a second tap on the selected tile, it saves the character and replaces this scene with the
 * chosen level, swarm mode (52) or credits (53).
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core.Imaging;
using System.IO;

namespace SpriteTest
{
	public class LevelSelect : Scene
	{
		/// <summary>
		/// Both files hold one integer as text; only CHARACTER_FILE is written here, just before a
		/// level is launched.
		/// </summary>
		const string CHARACTER_FILE = "/Documents/character.dat";
		const string UNLOCK_FILE = "/Documents/unlock.dat";
		~LevelSelect()
		{
			RemoveAllChildren(true);
			font.Dispose();
			fontmap.Dispose();
			ground_tinfo.Dispose();
			cave_tinfo.Dispose();
			lock_tinfo.Dispose();
			cursor_tinfo.Dispose();
			dude_tinfo.Dispose();
			dudette_tinfo.Dispose();
			dud_tinfo.Dispose();
			durd_tinfo.Dispose();
			brotha_tinfo.Dispose();
			sista_tinfo.Dispose();
		}
		
		private TextureInfo ground_tinfo;
		private TextureInfo cave_tinfo;
		private TextureInfo lock_tinfo;
		private TextureInfo cursor_tinfo;
		private TextureInfo dude_tinfo;
		private TextureInfo dudette_tinfo;
		private TextureInfo dud_tinfo;
		private TextureInfo durd_tinfo;
		private TextureInfo brotha_tinfo;
		private TextureInfo sista_tinfo;
		private TextureInfo lr_tinfo;
		private SpriteTile dude;
		private SpriteTile ground;
		private SpriteTile cursorbox;
		private SpriteTile lr;
		private Vector2 cpos;
		private GamePadData presses;
		private int unlocked;
		private string unlockedtext;
		private int character;
		private string charactertext;
		private Label levelnum;
		private Label levelnum2;
		private Font font {get;set;} = null;		
		private FontMap fontmap {get;set;} = null;
		
		Vector2i sprIndex1 = new Vector2i();
		
		Vector2 position = new Vector2(176,72);
		
		/// <summary>
		/// Grid geometry in pixels, shared by TilePosition and the touch hit test; the sixth row's
		/// 270-pixel shift and the 544 screen height are literals in both places and must change
		/// together.
		/// </summary>
		int offsetx = 64;
		int offsety = 64;
		int tilesize = 64;
		int spacing = 64;
		
		/// <summary>
		/// Selected level number, 1-based; tile n sits in row (n-1)/10 and column (n-1)%10.
		/// </summary>
		int cursor = 1;
		
		/// <summary>
		/// Input is read only when this reaches 10; a move resets it to 0, so the next read comes
		/// 10 updates later, and a touch resets it to -10, giving 20.
		/// </summary>
		int repeat = 0;
		
		public LevelSelect(int cursor)
		{
			this.cursor = cursor;
			unlockedtext = File.Exists(UNLOCK_FILE) ? File.ReadAllText(UNLOCK_FILE) : "1";
			// Convert.ToInt32 throws FormatException on non-numeric file text; this value bounds
			// both the cursor and the number of selectable characters.
			unlocked = Convert.ToInt32(unlockedtext);
			charactertext = File.Exists(CHARACTER_FILE) ? File.ReadAllText(CHARACTER_FILE) : "1";
			character = Convert.ToInt32(charactertext);
			ground_tinfo = new TextureInfo("/Application/assets/ground.png");
			cave_tinfo = new TextureInfo("/Application/assets/cave.png");
			lock_tinfo = new TextureInfo("/Application/assets/lock.png");
			cursor_tinfo = new TextureInfo("/Application/assets/cursor.png");
			dude_tinfo = new TextureInfo("/Application/assets/dude.png");
			dudette_tinfo = new TextureInfo("/Application/assets/dudette.png");
			dud_tinfo = new TextureInfo("/Application/assets/dud.png");
			durd_tinfo = new TextureInfo("/Application/assets/durd.png");
			brotha_tinfo = new TextureInfo("/Application/assets/brotha.png");
			sista_tinfo = new TextureInfo("/Application/assets/sista.png");
			lr_tinfo = new TextureInfo("/Application/assets/lr.png");
			font = new Font(FontAlias.System, 32, FontStyle.Regular);
			fontmap = new FontMap(font, 512);
			ground = new SpriteTile(ground_tinfo);
			AddChild(ground);
			// Tiles 1..unlocked get the cave texture; with unlocked = 12, tiles 1–12 are caves and
			// 13–53 show locks.
			for(int n = 1; n <= 53; n++)
			{
				SpriteTile tile = new SpriteTile(n <= unlocked ? cave_tinfo : lock_tinfo);
				tile.Position = TilePosition(n);
				AddChild(tile);
			}
			cursorbox = new SpriteTile(cursor_tinfo);
			cursorbox.Position = TilePosition(cursor);
			dude = new SpriteTile(dude_tinfo);
			dude.Position = position;
			lr = new SpriteTile(lr_tinfo);
			lr.Position = new Vector2(position.X - tilesize, position.Y);
			// levelnum2 is a black copy of levelnum's text placed 2 pixels right and 2 below,
			// added first so it draws behind as a shadow.
			levelnum2 = new Label("", fontmap);
			levelnum2.Color = Colors.Black;
			levelnum2.Position = new Vector2(402, 498);
			levelnum = new Label("", fontmap);
			levelnum.Position = new Vector2(400, 500);
			AddChild(cursorbox);
			AddChild(dude);
			AddChild(lr);
			AddChild(levelnum2);
			AddChild(levelnum);
			ScheduleUpdate();
		}
		
		/// <summary>
		/// Lower-left corner of tile n on the 960x544 screen, the rectangle the touch code tests,
		/// whose edges it measures from the top.
		/// </summary>
		private Vector2 TilePosition(int n)
		{
			// Row 5 (tiles 51 and up) shifts 270 pixels right. Example: n = 1 gives (64,
			// 544-64-0-64) = (64, 416); n = 53 gives row 5, x = 64 + 2*64 + 270 = 462, y =
			// 544-64-320-64 = 96.
			int row = (n - 1) / 10;
			return new Vector2(offsetx + (n - 1) % 10 * spacing + (row == 5 ? 270 : 0), 544 - offsety - row * spacing - tilesize);
		}
		
		public override void Update(float dt)
		{
			presses = GamePad.GetData(0);
			List<TouchData> touches = Touch.GetData(0);
			int x = 0;
			int y = 0;
			// Holds the cursor from before this update, so a tap on the already selected tile can
			// be told apart from a first tap.
			int previous = cursor;
			int offsettor = 0;
			
			if(Director.Instance.CurrentScene.IsRunning)                    
			{
				// Pulls a cursor passed in above the unlock count back into range; LevelSelect(53)
				// from the credits scene with 20 levels unlocked lands on 20.
				if(cursor > unlocked)
				{
					cursor = unlocked;
				}
			repeat++;
			
			if(repeat > 10)
			{
				repeat = 10;
			}
				
				
			if(repeat == 10)
			{
				if((presses.Buttons & GamePadButtons.Select) != 0)
				{
					Director.Instance.ReplaceScene(new HowToPlayScene());
				}
				
				if((presses.Buttons & GamePadButtons.Cross) != 0)
				{
					charactertext = Convert.ToString(character);
					File.WriteAllText(CHARACTER_FILE, charactertext);
					// Tile 52 opens DudeSwarm, tile 53 the credits scene, and every other tile, 51
					// included, starts MainGame with that level number.
					if(cursor == 52)                    
					{                                                
						Director.Instance.ReplaceScene(new DudeSwarm());
					}
					else if(cursor == 53)
					{
						Director.Instance.ReplaceScene(new HowToPlayScene());
					}
					else
					{
						Director.Instance.ReplaceScene(new MainGame(cursor));
					}
				}
				
				if(touches.Count > 0)
				{
					// Any touch sets the delay to -10, so touch input, held or not, is read again
					// only 20 updates later.
					repeat = -10;
					if(touches[0].X > -0.5f)
					{
						if(Director.Instance.CurrentScene.IsRunning)                    
						{
						// Touch coordinates are normalized around the screen centre, so X = 0.25
						// maps to 0.25*960 + 480 = 720; y grows downward, which is why the hit
						// test measures tile edges from the top.
						x = (int)(touches[0].X * 960) + 480;
						y = (int)(touches[0].Y * 544) + 272;
						for(int i = 0; i < 6; i++)
						{
							for(int j = 0; j < 10; j++)
							{
								if(i == 5)
								{
									offsettor = 270;
								}
				                // Example: a tap at (100, 100) lies in column 0 (64..128) and row
				                // 0 (64..128), which is tile 1.
				                if(x >= j * spacing + offsetx + offsettor && x <= j * spacing + offsetx + offsettor + tilesize && y >= i * spacing + offsety && y <= i * spacing + offsety + tilesize)                    
				                {
									// Locked tiles are ignored; the first tap on an unlocked tile
									// selects it, and a tap on it while it is selected launches
									// it.
									if(unlocked >= j + 1 + i * 10)
									{
										cursor = j + 1 + i * 10;
										if(previous == cursor)                    
				                		{
											charactertext = Convert.ToString(character);
											File.WriteAllText(CHARACTER_FILE, charactertext);
											if(cursor == 52)                    
											{                                                
												Director.Instance.ReplaceScene(new DudeSwarm());
											}
											else if(cursor == 53)
											{
												Director.Instance.ReplaceScene(new HowToPlayScene());
											}
											else
											{
												Director.Instance.ReplaceScene(new MainGame(cursor));
											}
										}
									}
									
									previous = cursor;
				                }
							}
						}
						}
					}
				}
                
                // Left and Right step one tile, Up and Down a row of 10, each kept within
                // 1..unlocked; Down from 47 with 50 unlocked stops at 50.
                if((presses.Buttons & GamePadButtons.Left) != 0)                        
                {
					repeat = 0;
					cursor--;
					if(cursor < 1)
					{
						cursor = 1;
					}
                }
                if((presses.Buttons & GamePadButtons.Right) != 0)                        
                {
					repeat = 0;
					cursor++;
					if(cursor > unlocked)
					{
						cursor = unlocked;
					}
                }
                if((presses.Buttons & GamePadButtons.Up) != 0)                        
                {
					repeat = 0;
					cursor -= 10;
					if(cursor < 1)
					{
						cursor = 1;
					}
                }
                if((presses.Buttons & GamePadButtons.Down) != 0)                        
                {
					repeat = 0;
					cursor += 10;
					if(cursor > unlocked)
					{
						cursor = unlocked;
					}
                }
				
				// R and L cycle the character with wrap-around; the maximum is 1 for unlocked 1–10
				// and rises by one for each further ten, reaching 6 from 51 on.
				if((presses.Buttons & GamePadButtons.R) != 0)                        
                {
					repeat = 0;
					character++;
					if(unlocked >50)
					{
						if(character > 6)
						{
							character = 1;
						}
					}
					else if(unlocked >40)
					{
						if(character > 5)
						{
							character = 1;
						}
					}
					else if(unlocked >30)
					{
						if(character > 4)
						{
							character = 1;
						}
					}
					else if(unlocked >20)
					{
						if(character > 3)
						{
							character = 1;
						}
					}
					else if(unlocked >10)
					{
						if(character > 2)
						{
							character = 1;
						}
					}
					else
					{
						if(character > 1)
						{
							character = 1;
						}
					}
				}
				
				if((presses.Buttons & GamePadButtons.L) != 0)                        
                {
					repeat = 0;
					character--;
					if(unlocked >50)
					{
						if(character < 1)
						{
							character = 6;
						}
					}
					else if(unlocked >40)
					{
						if(character < 1)
						{
							character = 5;
						}
					}
					else if(unlocked >30)
					{
						if(character < 1)
						{
							character = 4;
						}
					}
					else if(unlocked >20)
					{
						if(character < 1)
						{
							character = 3;
						}
					}
					else if(unlocked >10)
					{
						if(character < 1)
						{
							character = 2;
						}
					}
					else
					{
						if(character < 1)
						{
							character = 1;
						}
					}
                }
				
				// Label text follows the system language, with English as the fallback; levels up
				// to 50 show a number, and 51–53 have their own names.
				switch (SystemParameters.Language)
            	{
            	   	case "fr-FR":
						if(cursor <= 50)
						{
							levelnum.Text = "Niveau " + cursor;
						}
						else if(cursor == 51)
						{
							levelnum.Text = "Niveau Generateur";
						}
						else if(cursor == 52)
						{
							levelnum.Text = "Mode Essaim";
						}
						else if(cursor == 53)
						{
							levelnum.Text = "Credits";
						}
					break;
               		case "es-ES":
						if(cursor <= 50)
						{
							levelnum.Text = "Nivel " + cursor;
						}
						else if(cursor == 51)
						{
							levelnum.Text = "Generar Nivel";
						}
						else if(cursor == 52)
						{
							levelnum.Text = "Modo Enjambre";
						}
						else if(cursor == 53)
						{
							levelnum.Text = "Creditos";
						}
					break;
              		case "de-DE":
						if(cursor <= 50)
						{
							levelnum.Text = "Hohe " + cursor;
						}
						else if(cursor == 51)
						{
							levelnum.Text = "Hohe Generieren";
						}
						else if(cursor == 52)
						{
							levelnum.Text = "Schwarm-Modus";
						}
						else if(cursor == 53)
						{
							levelnum.Text = "Abspann";
						}
					break;
            	   	case "it-IT":
						if(cursor <= 50)
						{
							levelnum.Text = "Livello " + cursor;
						}
						else if(cursor == 51)
						{
							levelnum.Text = "Generare Livello";
						}
						else if(cursor == 52)
						{
							levelnum.Text = "Modalita Sciame";
						}
						else if(cursor == 53)
						{
							levelnum.Text = "Crediti";
						}
					break;
            	   	default:
						if(cursor <= 50)
						{
							levelnum.Text = "Level " + cursor;
						}
						else if(cursor == 51)
						{
							levelnum.Text = "Level Generator";
						}
						else if(cursor == 52)
						{
							levelnum.Text = "Swarm Mode";
						}
						else if(cursor == 53)
						{
							levelnum.Text = "Credits";
						}
					break;
            	}
				
				// Both labels change only here, on updates where input is read, so the shadow text
				// matches levelnum.
				levelnum2.Text = levelnum.Text;
			}
				cursorbox.Position = TilePosition(cursor);
				// character indexes six textures as character - 1, so it must stay within 1..6;
				// this and the cursor box position are refreshed on every running update.
				dude.TextureInfo = new TextureInfo[] {dude_tinfo, dudette_tinfo, dud_tinfo, durd_tinfo, brotha_tinfo, sista_tinfo}[character - 1];
				
			}
			
			
			
		}
	}
}
