/*
 * Holds fixed game values: gravity, the 320 by 240 view and buffer size, numeric depth values for
 * each drawing layer, a second set of depths with a _B suffix, and compile-time debug switches.
 * The only computed value is the settings file path, which is resolved once per platform and has
 * its directory created.
 */
using System;
using System.IO;
using SDL2;

namespace SteelAssaultCs
{
	static class Consts
	{
		public const double GRAVITY = -0.25;

		public const int VIEW_WIDTH = 320;
		public const int VIEW_HEIGHT = 240;
		public const int BUFFER_WIDTH = VIEW_WIDTH;
		public const int BUFFER_HEIGHT = VIEW_HEIGHT;
		/// <summary>
		/// Both casts to float avoid integer division: 320 / 240 gives 1.333..., where integer
		/// division would give 1.
		/// </summary>
		public const float VIEW_ASPECT = (float) VIEW_WIDTH / (float) VIEW_HEIGHT;

		public const int FG_DEPTH = 30000;
		public const int BG_DEPTH = 40000;
		public const int ZIPLINE_DEPTH = 350;
		public const int ENEMY_DEPTH = 300;
		public const int BULLET_DEPTH = 150;
		public const int PLAYER_DEPTH = 200;
		public const int SPAKS_DEPTH = 75;
		public const int ABOVE_PLAYER_DEPTH = 100;
		public const int HUD_DEPTH = 50;
		public const int TEXT_DEPTH = 40;
		public const int COMM_BG_DEPTH = 30;
		public const int COMM_FG_DEPTH = 25;
		public const int PAUSE_DEPTH = -1002;
		public const int INVALID_DEPTH = 1567243;

		public const int FG_DEPTH_B = 35000;
		public const int PLAYER_DEPTH_B = 34920;
		public const int ENEMY_DEPTH_B = 34960;
		public const int SHADOW_DEPTH = 29980;
		public const int SHADOW_DEPTH_B = 34980;

		/// <summary>
		/// Picks the folder per SDL platform name: Linux uses $XDG_CONFIG_HOME/SteelAssault, or
		/// $HOME/.config/SteelAssault when that is unset or empty; Mac uses
		/// $HOME/Library/Application Support/SteelAssault; any other platform except Windows uses
		/// the SDL pref path.
		/// </summary>
		private static string GetConfigPath()
		{
			string path;
			string platform = SDL.SDL_GetPlatform();
			if (platform.Equals("Linux"))
			{
				path = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				if (string.IsNullOrEmpty(path))
				{
					path = Environment.GetEnvironmentVariable("HOME");
					if (string.IsNullOrEmpty(path))
					{
						// With neither variable set, the relative name resolves against the
						// working directory, and no directory is created.
						return "config.json";
					}
					path = Path.Combine(path, ".config", "SteelAssault");
				}
				else
				{
					path = Path.Combine(path, "SteelAssault");
				}
			}
			else if (platform.Equals("Mac OS X"))
			{
				path = Environment.GetEnvironmentVariable("HOME");
				if (string.IsNullOrEmpty(path))
				{
					return "config.json";
				}
				path = Path.Combine(
					path,
					"Library/Application Support",
					"SteelAssault"
				);
			}
			else if (platform.Equals("Windows"))
			{
				// Windows keeps the file beside the working directory, so this branch returns
				// early and skips directory creation.
				return "config.json";
			}
			else
			{
				path = SDL.SDL_GetPrefPath("Albenix", "SteelAssault");
			}
			// Creates any missing parent folders too, and does nothing if the folder already
			// exists.
			Directory.CreateDirectory(path);
			return Path.Combine(path, "config.json");
		}
		/// <summary>
		/// Static readonly, so the platform lookup and folder creation run once, when the class is
		/// first initialised.
		/// </summary>
		public static readonly string SETTINGS_FILE = GetConfigPath();

		// Debug stuff
		public const bool WRITE_AVG_FPS = false;
		public const bool WRITE_DRAW_CALLS = false;
		public const bool WRITE_OBJECTS = false;
		public const bool BG_MODE = false;
		public const bool FAR_BG_ONLY = false;
		public const bool DEMO_MODE = true;
	}
}
