using System;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace SpriteTest
{
	/// <summary>
	/// Gameplay scene. Update drives pause-menu toggling, two animation counters, level end and
	/// saving progress.
	/// </summary>
	public class MainGame : Scene
	{
		private const string SAVE_FILE1 = "/Documents/stage.dat";
		private const string SAVE_FILE2 = "/Documents/unlock.dat";
		private const string SAVE_FILE3 = "/Documents/character.dat";
		private string stagetext;
		private int unlocked;
		private string charactertext;
		
		private Sound boom;
		private SoundPlayer boomplayer;
		private Bgm bgm;
		private BgmPlayer bgmPlayer;
		private TextureInfo dude_tinfo, dudette_tinfo,bomb_tinfo, ground_tinfo, dud_tinfo, rock_tinfo, block_tinfo, durd_tinfo, howto_textinfo, brotha_tinfo, sista_tinfo, level1_tinfo, level2_tinfo, level9_tinfo, level10_tinfo;
		private SpriteTile dude, dynamite, dynamite2, ground, howtoplay, level1, level2, level9, level10;
		private SpriteList Menudude, Menubomb;
		private Label pausemenu, Start, Select, Trangle;
		
		private GamePadData presses;
		private Sce.PlayStation.Core.Imaging.Font font { get; set; }
		private FontMap fontmap { get; set; }
		private Sce.PlayStation.Core.Imaging.Font font2 { get; set; }
		private FontMap fontmap2 { get; set; }
		private Sce.PlayStation.Core.Vector2 position;
		private Sce.PlayStation.Core.Vector2 dpos;
		private Sce.PlayStation.Core.Vector2 dpos2;
		private Vector2i sprIndex1;
		private Vector2i sprIndex2;
		private int step;
		private int steppe;
		private int steppe2;
		private int countdown;
		private int countdown2;
		private int squish;
		private int squishtime;
		private int noup;
		private int nodown;
		private int noleft;
		private int noright;
		private int plantdir;
		private int throwdir;
		private int throwdir2;
		private bool thrown;
		private bool thrown2;
		private bool paused;
		private bool StartPressed;
		private int stage;
		private int enemycount;
		private int levelcomplete;
		private int noenemy;
		private int character;
		private int stagetype;
		private int synctime;
		private int syncCount;
		private bool sync;
		private int syncCount2;
		private bool sync2;
		private int movespeed;
		private int tilesize;
		private int waistsize;
		private int[,] tileType;
		private Random rand;
		private int emptyspace;
		
		/// <summary>
		/// Finalizer that releases sounds and textures, then removes child nodes together with
		/// their resources.
		/// </summary>
		~MainGame()
		{
			bgmPlayer.Stop();
			boom.Dispose();
			boomplayer.Dispose();
			bgm.Dispose();
			bgmPlayer.Dispose();
			dude_tinfo.Dispose();
			bomb_tinfo.Dispose();
			ground_tinfo.Dispose();
			dud_tinfo.Dispose();
			rock_tinfo.Dispose();
			block_tinfo.Dispose();
			durd_tinfo.Dispose();
			howto_textinfo.Dispose();
				
			// remove all the child nodes and their resources
			this.RemoveAllChildren(true);
		}

		
		public override void Update(float dt)
		{
			presses = GamePad.GetData(0);
	
			// While paused, syncCount bounces between 0 and synctime and steppe cycles from 1 to
			// 20, so the menu animation moves only during pause.
			if(paused)
			{	
				if(syncCount >= synctime)
				{
					sync = false;
				}
				else if(syncCount <= 0)
				{
					sync = true;
				}
				if(sync)
				{
					syncCount++;
				}
				else
				{
					syncCount--;
				}
				
				steppe++;
				if(steppe > 20)
				{
					steppe = 1;
				}
				
			}
			
			// The gameplay counters syncCount2 and steppe2 use the same ping-pong and 1-to-20
			// cycle, but advance only while unpaused.
			if(!paused)
			{	
				if(syncCount2 >= synctime)
				{
					sync2 = false;
				}
				else if(syncCount2 <= 0)
				{
					sync2 = true;
				}
				if(sync2)
				{
					syncCount2++;
				}
				else
				{
					syncCount2--;
				}
				
				steppe2++;
				if(steppe2 > 20)
				{
					steppe2 = 1;
				}
				
			}
			
			// StartPressed is a latch: a held Start opens the menu once and is cleared only when
			// Start is released.
			if (((int)presses.Buttons & (int)GamePadButtons.Start) !=0)
			{
				if(Director.Instance.CurrentScene.IsRunning)
				{
					if(!paused)
					{
						if (!StartPressed)
						{
							// StartPressed is set before the close block below runs, so the same
							// Start press cannot reopen and then close the menu in one frame.
							StartPressed = true;
							paused = true;
							howtoplay.Visible=true;
							Menudude.Visible=true;
							Menubomb.Visible=true;
							pausemenu.Visible=true;
							Start.Visible=true;
							Select.Visible=true;
							Trangle.Visible=true;
						}
					}
				}
			}
			else
			{
				StartPressed = false;
			}
			
			// Start or Triangle closes the menu. Because of the latch, closing with Start needs a
			// release after the press that opened it.
			if (((int)presses.Buttons & ((int)GamePadButtons.Start|(int)GamePadButtons.Triangle)) !=0)
			{
				if(paused)
				{
					if (!StartPressed)
					{
						StartPressed = true;
						Menubomb.Visible=false;
						Menudude.Visible=false;
						howtoplay.Visible=false;
						pausemenu.Visible=false;
						Start.Visible=false;
						Select.Visible=false;
						Trangle.Visible=false;
						paused = false;
					}
				}
			}
			
			// Once noenemy is positive it counts frames. Starting from 1, levelcomplete is set on
			// the 50th frame after that, when it reaches 51.
			if(noenemy > 0)
			{
				noenemy++;
				if (noenemy > 50)
				{
					levelcomplete = 1;
				}
			}
			// The scene ends on squish or level completion, but only after both countdowns have
			// reached zero.
			if((squish == squishtime-1 || levelcomplete == 1) && countdown ==0 && countdown2 ==0)
			{
				if(levelcomplete == 1)
				{
					stage ++ ;
					// The unlock file is written only when the new stage is at least the unlocked
					// value, so a replay never lowers saved progress.
					if(stage >= unlocked)
					{
						stagetext = System.Convert.ToString(stage);
						File.WriteAllText(SAVE_FILE2,stagetext);
					}
				}
				// Child nodes are removed before their textures and sounds are disposed.
				this.RemoveAllChildren(true);
				bgmPlayer.Stop();
				boom.Dispose();
				boomplayer.Dispose();
				bgm.Dispose();
				bgmPlayer.Dispose();
				dude_tinfo.Dispose();
				dudette_tinfo.Dispose();
				bomb_tinfo.Dispose();
				ground_tinfo.Dispose();
				dud_tinfo.Dispose();
				rock_tinfo.Dispose();
				block_tinfo.Dispose();
				durd_tinfo.Dispose();
				howto_textinfo.Dispose();
				if(levelcomplete == 1)
				{
					Director.Instance.ReplaceScene(new LevelTransition(stage));
				}
				else
				{
					Director.Instance.ReplaceScene(new LevelSelect(stage));
				}
			}
			// Select acts only while the menu is open. It saves the current stage to the stage
			// file and returns to level select.
			if (((int)presses.Buttons&((int)GamePadButtons.Select)) !=0)
			{
				if(paused)
				{
					paused = false;
					this.RemoveAllChildren(true);
					bgmPlayer.Stop();
					boom.Dispose();
					boomplayer.Dispose();
					bgm.Dispose();
					bgmPlayer.Dispose();
					dude_tinfo.Dispose();
					bomb_tinfo.Dispose();
					ground_tinfo.Dispose();
					dud_tinfo.Dispose();
					rock_tinfo.Dispose();
					block_tinfo.Dispose();
					durd_tinfo.Dispose();
					howto_textinfo.Dispose();
					stagetext = System.Convert.ToString(stage);
					File.WriteAllText(SAVE_FILE1,stagetext);
					Director.Instance.ReplaceScene(new LevelSelect(stage));
				}
					
			}
		}
	}
}
