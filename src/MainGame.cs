/*
 * Runs one stage of a tile-grid dynamite game as a Scene. The constructor reads saved progress and
 * the chosen character from files and loads textures and audio. It then places enemies on the grid
 * and builds a hidden pause menu before scheduling updates. Each frame Update reads pad 0,
 * advances its counters, runs Play while unpaused and toggles the pause menu. When the stage is
 * cleared or the player is caught, and no blast is pending, it releases every resource and
 * replaces itself with LevelTransition or LevelSelect. The same resources are also released by the
 * finalizer, which GC.SuppressFinalize turns off once they have been released by hand.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace SpriteTest
{
	public class MainGame : Scene
	{
		private const string STAGE_FILE = "/Documents/stage.dat";
		private const string UNLOCK_FILE = "/Documents/unlock.dat";
		private const string CHARACTER_FILE = "/Documents/character.dat";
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
		private Label pausemenu, Start, Select, Triangle;
		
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
		/// <summary>
		/// Grid of 960/64 by 544/64 = 15 by 8 tiles; a cell holding 1 already has an enemy.
		/// </summary>
		private int[,] tileType;
		private Random rand;
		private int emptyspace;
		private List<SpriteTile> enemies = new List<SpriteTile>();
		
		public MainGame(int stage)
		{
			this.stage = stage;
			// The file text must parse as an integer or Convert.ToInt32 throws; a missing file
			// counts as 1.
			stagetext = File.Exists(UNLOCK_FILE) ? File.ReadAllText(UNLOCK_FILE) : "1";
			unlocked = Convert.ToInt32(stagetext);
			charactertext = File.Exists(CHARACTER_FILE) ? File.ReadAllText(CHARACTER_FILE) : "1";
			character = Convert.ToInt32(charactertext);
			dude_tinfo = new TextureInfo("/Application/assets/dude.png");
			dudette_tinfo = new TextureInfo("/Application/assets/dudette.png");
			dud_tinfo = new TextureInfo("/Application/assets/dud.png");
			durd_tinfo = new TextureInfo("/Application/assets/durd.png");
			brotha_tinfo = new TextureInfo("/Application/assets/brotha.png");
			sista_tinfo = new TextureInfo("/Application/assets/sista.png");
			bomb_tinfo = new TextureInfo("/Application/assets/bomb.png");
			ground_tinfo = new TextureInfo("/Application/assets/ground.png");
			rock_tinfo = new TextureInfo("/Application/assets/rock.png");
			block_tinfo = new TextureInfo("/Application/assets/block.png");
			howto_textinfo = new TextureInfo("/Application/assets/howto.png");
			boom = new Sound("/Application/assets/boom.wav");
			boomplayer = boom.CreatePlayer();
			bgm = new Bgm("/Application/assets/bgm.mp3");
			bgmPlayer = bgm.CreatePlayer();
			bgmPlayer.Play();
			font = new Sce.PlayStation.Core.Imaging.Font(Sce.PlayStation.Core.Imaging.FontAlias.System, 32, Sce.PlayStation.Core.Imaging.FontStyle.Regular);
			fontmap = new FontMap(font, 512);
			synctime = 30;
			movespeed = 4;
			tilesize = 64;
			squishtime = 60;
			// The level generator, 51, is new each time; every other stage is the same each time.
			rand = stage == 51 ? new Random() : new Random(stage);
			ground = new SpriteTile(ground_tinfo);
			AddChild(ground);
			// Stage 52 gets 50 enemies, others 1 + stage/5, so stage 7 gets 2 and stage 10 gets 3;
			// Play counts this down as enemies fall.
			enemycount = stage == 52 ? 50 : 1 + stage / 5;
			tileType = new int[960 / tilesize, 544 / tilesize];
			for(int i = 0; i < enemycount; i++)
			{
				int x, y;
				// Each enemy takes a free tile at least three steps from the player's start in the
				// lower-left corner.
				do
				{
					x = rand.Next(tileType.GetLength(0));
					y = rand.Next(tileType.GetLength(1));
				}
				while(tileType[x, y] != 0 || x + y < 3);
				tileType[x, y] = 1;
				SpriteTile enemy = new SpriteTile(dud_tinfo);
				enemy.Position = new Sce.PlayStation.Core.Vector2(x * tilesize, y * tilesize);
				enemies.Add(enemy);
				AddChild(enemy);
			}
			// character runs from 1 to 6 and picks one of the six player textures; any other value
			// is outside the array.
			dude = new SpriteTile(new TextureInfo[] {dude_tinfo, dudette_tinfo, dud_tinfo, durd_tinfo, brotha_tinfo, sista_tinfo}[character - 1]);
			dynamite = new SpriteTile(bomb_tinfo);
			dynamite.Visible = false;
			AddChild(dude);
			AddChild(dynamite);
			howtoplay = new SpriteTile(howto_textinfo);
			Menudude = new SpriteList(dude_tinfo);
			Menudude.AddChild(new SpriteTile(dude_tinfo) { Position = new Sce.PlayStation.Core.Vector2(300, 300) });
			Menubomb = new SpriteList(bomb_tinfo);
			Menubomb.AddChild(new SpriteTile(bomb_tinfo) { Position = new Sce.PlayStation.Core.Vector2(600, 300) });
			pausemenu = new Label("Paused", fontmap);
			pausemenu.Position = new Sce.PlayStation.Core.Vector2(420, 440);
			Start = new Label("Start: Resume", fontmap);
			Start.Position = new Sce.PlayStation.Core.Vector2(380, 200);
			Select = new Label("Select: Level Select", fontmap);
			Select.Position = new Sce.PlayStation.Core.Vector2(380, 160);
			Triangle = new Label("Triangle: Resume", fontmap);
			Triangle.Position = new Sce.PlayStation.Core.Vector2(380, 120);
			// Every pause-menu node starts hidden and is shown together by Start in Update.
			foreach(Node node in new Node[] {howtoplay, Menudude, Menubomb, pausemenu, Start, Select, Triangle})
			{
				node.Visible = false;
				AddChild(node);
			}
			ScheduleUpdate();
		}
		
		/// <summary>
		/// One frame of play: the D-pad moves the player and Cross lights the dynamite where the
		/// player stands; when its countdown ends it takes each enemy and the player within a tile.
		/// A caught player only counts squish up.
		/// </summary>
		private void Play()
		{
			// squish starts at 1 when a blast catches the player; Update ends the stage when it
			// reaches squishtime-1, 59, so 58 frames later.
			if(squish > 0)
			{
				squish++;
			}
			else
			{
				if((presses.Buttons & GamePadButtons.Left) != 0)
				{
					position.X -= movespeed;
				}
				if((presses.Buttons & GamePadButtons.Right) != 0)
				{
					position.X += movespeed;
				}
				// Y grows upward here, so Down lowers it.
				if((presses.Buttons & GamePadButtons.Down) != 0)
				{
					position.Y -= movespeed;
				}
				if((presses.Buttons & GamePadButtons.Up) != 0)
				{
					position.Y += movespeed;
				}
				// Keeps the whole sprite on screen: X in 0..896 and Y in 0..480.
				position.X = Math.Max(0, Math.Min(position.X, 960 - tilesize));
				position.Y = Math.Max(0, Math.Min(position.Y, 544 - tilesize));
				dude.Position = position;
				// Only one charge at a time: Cross is ignored while a countdown of 60 frames is
				// running.
				if((presses.Buttons & GamePadButtons.Cross) != 0 && countdown == 0)
				{
					dpos = position;
					dynamite.Position = dpos;
					dynamite.Visible = true;
					countdown = 60;
				}
			}
			if(countdown > 0)
			{
				countdown--;
				if(countdown == 0)
				{
					boomplayer.Play();
					dynamite.Visible = false;
					foreach(SpriteTile enemy in enemies)
					{
						// The Visible test keeps an enemy already blown up from being counted
						// twice.
						if(enemy.Visible && InReach(enemy.Position))
						{
							enemy.Visible = false;
							enemycount--;
						}
					}
					// The player is caught by their own blast under the same reach rule as
					// enemies.
					if(InReach(position))
					{
						squish = 1;
					}
					if(enemycount == 0)
					{
						noenemy = 1;
					}
				}
			}
		}
		
		/// <summary>
		/// True when the point lies within one tile of the charge on both axes, a 3 by 3 tile
		/// square. With the charge at (128,64), (192,128) is hit (both gaps are 64) but (193,64) is
		/// not.
		/// </summary>
		private bool InReach(Sce.PlayStation.Core.Vector2 at)
		{
			return Math.Abs(at.X - dpos.X) <= tilesize && Math.Abs(at.Y - dpos.Y) <= tilesize;
		}
		
		/// <summary>
		/// Runs only if Update did not already release these resources and call
		/// GC.SuppressFinalize.
		/// </summary>
		~MainGame()
		{
			bgmPlayer.Stop();
			boom.Dispose();
			boomplayer.Dispose();
			bgm.Dispose();
			bgmPlayer.Dispose();
			dude_tinfo.Dispose();
			dudette_tinfo.Dispose();
			brotha_tinfo.Dispose();
			sista_tinfo.Dispose();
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
	
			if(paused)
			{	
				// syncCount rises from 0 to synctime (30) and back again, a triangle wave, while
				// steppe cycles 1..20; the unpaused pair below does the same.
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
				
				Play();
			}
			
			if ((presses.Buttons & GamePadButtons.Start) !=0)
			{
				if(Director.Instance.CurrentScene.IsRunning)
				{
					if(!paused)
					{
						// StartPressed latches until Start is released. Without it, the resume
						// check below would see Start in the same frame and unpause at once, and
						// holding Start would toggle every frame.
						if (!StartPressed)
						{
							StartPressed = true;
							paused = true;
							howtoplay.Visible=true;
							Menudude.Visible=true;
							Menubomb.Visible=true;
							pausemenu.Visible=true;
							Start.Visible=true;
							Select.Visible=true;
							Triangle.Visible=true;
						}
					}
				}
			}
			else
			{
				// Releasing Start clears the latch, so a press of Triangle alone can resume right
				// away.
				StartPressed = false;
			}
			
			if ((presses.Buttons & (GamePadButtons.Start|GamePadButtons.Triangle)) !=0)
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
						Triangle.Visible=false;
						paused = false;
					}
				}
			}
			
			// noenemy counts frames even while paused; past 50, about 50 frames after the last
			// enemy falls, the stage counts as complete.
			if(noenemy > 0)
			{
				noenemy++;
				if (noenemy > 50)
				{
					levelcomplete = 1;
				}
			}
			// Waiting for both countdowns to reach 0 keeps the scene alive until any pending blast
			// has gone off.
			if((squish == squishtime-1 || levelcomplete == 1) && countdown ==0 && countdown2 ==0)
			{
				if(levelcomplete == 1)
				{
					stage ++ ;
					// Progress is only raised: with 3 unlocked, clearing stage 3 saves 4, while
					// replaying stage 1 saves nothing.
					if(stage >= unlocked)
					{
						stagetext = System.Convert.ToString(stage);
						File.WriteAllText(UNLOCK_FILE,stagetext);
					}
				}
				// Children are removed before the textures they draw from are disposed.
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
				brotha_tinfo.Dispose();
				sista_tinfo.Dispose();
				GC.SuppressFinalize(this);
				if(levelcomplete == 1)
				{
					Director.Instance.ReplaceScene(new LevelTransition(stage));
				}
				else
				{
					Director.Instance.ReplaceScene(new LevelSelect(stage));
				}
			}
			// Select works only while paused; it saves the current stage to the stage file,
			// releases everything as above and goes to level select.
			if ((presses.Buttons&GamePadButtons.Select) !=0)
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
					dudette_tinfo.Dispose();
					brotha_tinfo.Dispose();
					sista_tinfo.Dispose();
					bomb_tinfo.Dispose();
					ground_tinfo.Dispose();
					dud_tinfo.Dispose();
					rock_tinfo.Dispose();
					block_tinfo.Dispose();
					durd_tinfo.Dispose();
					howto_textinfo.Dispose();
					GC.SuppressFinalize(this);
					stagetext = System.Convert.ToString(stage);
					File.WriteAllText(STAGE_FILE,stagetext);
					Director.Instance.ReplaceScene(new LevelSelect(stage));
				}
					
			}
		}
	}
}
