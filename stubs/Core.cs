// Stand-in for the PlayStation Mobile SDK (Core, Environment, Graphics, Input, Audio, Imaging), not the
// engine: input comes from standard input one line a frame, nothing is drawn and nothing sounds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X, Y;
		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector2i
	{
	}

	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

	internal static class ApplicationFile
	{
		// A path under /Application/ is read from the program's own folder; a missing file throws.
		internal static void Open(string path)
		{
			File.ReadAllBytes(path.StartsWith("/Application/") ? Path.Combine(AppContext.BaseDirectory, path.Substring(13)) : path);
		}
	}
}

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemParameters
	{
		// LANG=fr_FR.UTF-8 gives fr-FR; en-US when LANG is unset.
		public static string Language
		{
			get { return (System.Environment.GetEnvironmentVariable("LANG") ?? "en_US").Split('.')[0].Replace('_', '-'); }
		}
	}

	public static class SystemEvents
	{
		static string[] held = new string[0];
		static int frames;

		// Reads the next frame: the buttons held and "touch X Y", a leading count N holding the line for
		// N frames. When the input ends, prints the screen and ends the program.
		public static void CheckEvents()
		{
			if (frames <= 0)
			{
				string line = Console.In.ReadLine();
				if (line == null)
				{
					Director.Instance.PrintScreen();
					System.Environment.Exit(0);
				}
				held = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				bool counted = held.Length > 0 && int.TryParse(held[0], out frames);
				frames = counted ? frames : 1;
				held = counted ? held[1..] : held;
			}
			frames--;
			GamePad.data = new GamePadData();
			Touch.data = new List<TouchData>();
			for (int i = 0; i < held.Length; i++)
			{
				if (held[i] == "touch")
				{
					Touch.data.Add(new TouchData { X = float.Parse(held[++i], CultureInfo.InvariantCulture), Y = float.Parse(held[++i], CultureInfo.InvariantCulture) });
				}
				else
				{
					GamePad.data.Buttons |= Enum.Parse<GamePadButtons>(held[i]);
				}
			}
		}
	}
}

namespace Sce.PlayStation.Core.Graphics
{
	public class GraphicsContext
	{
		public void SetClearColor(Vector4 color)
		{
		}

		public void SetClearColor(float r, float g, float b, float a)
		{
		}

		public void Clear()
		{
		}

		public void SwapBuffers()
		{
		}

		public void Dispose()
		{
		}
	}
}

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Left = 1, Up = 2, Right = 4, Down = 8, Square = 16, Cross = 32, Circle = 64, Triangle = 128,
		L = 256, R = 512, Start = 1024, Select = 2048
	}

	public struct GamePadData
	{
		public GamePadButtons Buttons;
	}

	public static class GamePad
	{
		internal static GamePadData data;

		public static GamePadData GetData(int index)
		{
			return data;
		}
	}

	public struct TouchData
	{
		public float X, Y;
	}

	public static class Touch
	{
		internal static List<TouchData> data = new List<TouchData>();

		public static List<TouchData> GetData(int index)
		{
			return data;
		}
	}
}

namespace Sce.PlayStation.Core.Audio
{
	public class Sound
	{
		public Sound(string filename)
		{
			ApplicationFile.Open(filename);
		}

		public SoundPlayer CreatePlayer()
		{
			return new SoundPlayer();
		}

		public void Dispose()
		{
		}
	}

	public class SoundPlayer
	{
		public void Play()
		{
		}

		public void Dispose()
		{
		}
	}

	public class Bgm
	{
		public Bgm(string filename)
		{
			ApplicationFile.Open(filename);
		}

		public BgmPlayer CreatePlayer()
		{
			return new BgmPlayer();
		}

		public void Dispose()
		{
		}
	}

	public class BgmPlayer
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Dispose()
		{
		}
	}
}

namespace Sce.PlayStation.Core.Imaging
{
	public enum FontAlias
	{
		System
	}

	public enum FontStyle
	{
		Regular
	}

	public class Font
	{
		public Font(FontAlias alias, int size, FontStyle style)
		{
		}

		public void Dispose()
		{
		}
	}
}
