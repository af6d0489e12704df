/*
 * Sets up the 2D director at 500 by 400 with a white clear colour and the Navigate debug flag,
 * then loops forever: each pass builds a new TitleScene and hands it to the director, then
 * recreates the graphics context, checks system events, reads pad 0, and clears and presents a
 * frame.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Audio;

namespace SpriteTest
{
	public class AppMain
	{
		private static GraphicsContext graphics;

		public static void Main(string[] args)
		{
			Director.Initialize (500, 400, null);
			Director.Instance.GL.Context.SetClearColor (Colors.White);
			Director.Instance.DebugFlags = Director.Instance.DebugFlags|DebugFlags.Navigate;
	
			while (true)
			{
				Scene currentscene = new TitleScene();
				Director.Instance.RunWithScene(currentscene, false);
				
                

				Initialize();

				SystemEvents.CheckEvents();

				Update();
				
				Render();
			}
		}

		/// <summary>
		/// The old context is disposed first, so only one GraphicsContext is held at a time across
		/// loop passes.
		/// </summary>
		public static void Initialize()
		{
			if(graphics != null)
			{
				graphics.Dispose();
			}
			graphics = new GraphicsContext();
		}

		public static void Update()
		{
			GamePadData gamePadData = GamePad.GetData(0);
		}

		/// <summary>
		/// Clears to transparent black and presents the result.
		/// </summary>
		public static void Render()
		{
			graphics.SetClearColor(0.0f, 0.0f, 0.0f, 0.0f);
			graphics.Clear();

			graphics.SwapBuffers();
		}
	}
}
