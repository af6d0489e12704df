// Stand-in for the PlayStation Mobile SDK's GameEngine2D, not the engine: scenes and nodes without
// drawing; the Director runs one frame at a time and prints each scene change.
using System;
using System.Collections.Generic;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.HighLevel.GameEngine2D
{
	[Flags]
	public enum DebugFlags
	{
		Navigate = 1
	}

	public class DirectorGL
	{
		public GraphicsContext Context = new GraphicsContext();
	}

	public class Director
	{
		public static Director Instance { get; private set; }
		public DirectorGL GL = new DirectorGL();
		public DebugFlags DebugFlags;
		readonly List<Scene> scenes = new List<Scene>();

		public Scene CurrentScene
		{
			get { return scenes[scenes.Count - 1]; }
		}

		// Makes Instance, and the device's save folder /Documents when it is missing.
		public static void Initialize(uint sprites, uint indices, GraphicsContext context)
		{
			Directory.CreateDirectory("/Documents");
			Instance = new Director();
		}

		public void RunWithScene(Scene scene, bool manualLoop)
		{
			scenes.Clear();
			Show(scene);
			while (!manualLoop)
			{
				SystemEvents.CheckEvents();
				Update();
			}
		}

		public void ReplaceScene(Scene scene)
		{
			scenes.RemoveAt(scenes.Count - 1);
			Show(scene);
		}

		public void PopScene()
		{
			scenes.RemoveAt(scenes.Count - 1);
			Console.WriteLine("scene: " + CurrentScene.GetType().Name);
		}

		public void Resume()
		{
		}

		public void Update()
		{
			// Only the current scene's own Update runs, at a fixed 1/60 s; the real Director also
			// updates every other node that called ScheduleUpdate.
			if (CurrentScene.scheduled)
			{
				CurrentScene.Update(1 / 60f);
			}
		}

		void Show(Scene scene)
		{
			scenes.Add(scene);
			Console.WriteLine("scene: " + scene.GetType().Name);
		}

		internal void PrintScreen()
		{
			Console.WriteLine("screen: " + CurrentScene.GetType().Name);
			CurrentScene.Print();
		}
	}

	public class Node
	{
		public List<Node> Children = new List<Node>();
		public bool Visible = true;
		public Vector2 Position;

		public void AddChild(Node child)
		{
			Children.Add(child);
		}

		/// <summary>
		/// The argument is ignored and the children are only dropped, whereas GameEngine2D also
		/// cleans them up when it is true.
		/// </summary>
		public void RemoveAllChildren(bool dispose_cleanup)
		{
			Children.Clear();
		}

		public bool IsRunning
		{
			get { return Director.Instance.CurrentScene == this; }
		}

		// Prints each visible node below this one.
		internal void Print()
		{
			foreach (Node child in Children)
			{
				if (child.Visible)
				{
					string what = child is Label label ? "label " + label.Text : child is SpriteTile sprite ? "sprite " + sprite.TextureInfo.FileName : null;
					if (what != null)
					{
						Console.WriteLine(what + " at " + child.Position.X + "," + child.Position.Y);
					}
					child.Print();
				}
			}
		}
	}

	public class Scene : Node
	{
		internal bool scheduled;

		public void ScheduleUpdate()
		{
			scheduled = true;
		}

		public virtual void Update(float dt)
		{
		}
	}

	public class TextureInfo
	{
		public readonly string FileName;

		public TextureInfo(string filename)
		{
			ApplicationFile.Open(filename);
			FileName = filename;
		}

		public void Dispose()
		{
		}
	}

	public class SpriteTile : Node
	{
		public TextureInfo TextureInfo;

		public SpriteTile(TextureInfo texture_info)
		{
			TextureInfo = texture_info;
		}
	}

	public class SpriteList : Node
	{
		public SpriteList(TextureInfo texture_info)
		{
		}
	}

	public class FontMap
	{
		public FontMap(Font font, int charset_size)
		{
		}

		public void Dispose()
		{
		}
	}

	public class Label : Node
	{
		public string Text;
		public Vector4 Color;

		public Label(string text, FontMap fontmap)
		{
			Text = text;
		}
	}
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
	public static class Colors
	{
		public static readonly Vector4 White = new Vector4(1, 1, 1, 1);
		public static readonly Vector4 Black = new Vector4(0, 0, 0, 1);
	}
}
