/*
 * Persists a named save slot, with its difficulty and area, as pretty-printed JSON under a
 * per-platform directory that is chosen once when the type is first used. Constructing a SaveFile
 * with a name writes it at once, and IncrementDifficulty writes after each change; ReadSaveFile
 * loads one back from a given path. Writing and deleting share one path format: the directory, a
 * slash, the name and .json.
 */
using System;
using System.IO;

using TinyJSON;


namespace SteelAssaultCs.Engine {
	class SaveFile {
		[Serializable]
		public enum DifficultyMode {
			STEAM_FESTIVAL = -3,
			PLAY_NYC_BUILD = -2,
			PUBLISHER      = -1,
			VERY_EASY      =  0,
			EASY,
			NORMAL,
			HARD,
			ARCADE
		};

		public string name { get; set; }
		public DifficultyMode difficulty { get; set; }
		public Level.Area saveArea { get; set; }

		public static readonly String SAVE_DIR = GetSaveDir();

		/// <summary>
		/// On Linux it prefers XDG_DATA_HOME, then HOME/.local/share; on macOS it uses
		/// HOME/Library/Application Support; other non-Windows platforms use SDL's pref path;
		/// Windows, or a missing HOME, falls back to a relative Saves folder.
		/// </summary>
		private static String GetSaveDir() {
			String dir;
			String platform = SDL2.SDL.SDL_GetPlatform();
			if (platform.Equals("Linux"))
			{
				String prefix = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
				if (String.IsNullOrEmpty(prefix))
				{
					prefix = Environment.GetEnvironmentVariable("HOME");
					if (String.IsNullOrEmpty(prefix))
					{
						dir = "Saves";
					}
					else
					{
						dir = Path.Combine(prefix, ".local/share", "SteelAssault");
					}
				}
				else
				{
					dir = Path.Combine(prefix, "SteelAssault");
				}
			}
			else if (platform.Equals("Mac OS X"))
			{
				String prefix = Environment.GetEnvironmentVariable("HOME");
				if (String.IsNullOrEmpty(prefix))
				{
					dir = "Saves";
				}
				else
				{
					dir = Path.Combine(prefix, "Library/Application Support", "SteelAssault");
				}
			}
			else if (!platform.Equals("Windows"))
			{
				dir = SDL2.SDL.SDL_GetPrefPath("Albenix", "SteelAssault");
			}
			else
			{
				dir = "Saves";
			}
			// CreateDirectory also succeeds when the directory already exists, so later writes can
			// assume the folder is there.
			Directory.CreateDirectory(dir);
			return dir;
		}

		public SaveFile() {
			this.difficulty = DifficultyMode.STEAM_FESTIVAL;
			this.saveArea = Level.Area.DC_STREETS_1;
		}

		public SaveFile(String name) {
			this.name = name;
			this.difficulty = DifficultyMode.STEAM_FESTIVAL;
			this.saveArea = Level.Area.DC_STREETS_1;
			this.WriteToFile();
		}

		public String DifficultyName() {
			return DifficultyName(this.difficulty);
		}

		/// <summary>
		/// The negative modes have no label of their own and fall through to NA.
		/// </summary>
		public static String DifficultyName(DifficultyMode difficulty) {
			switch (difficulty) {
				case DifficultyMode.VERY_EASY:
					return "V EASY";
				case DifficultyMode.EASY:
					return "EASY";
				case DifficultyMode.NORMAL:
					return "NORMAL";
				case DifficultyMode.HARD:
					return "HARD";
				case DifficultyMode.ARCADE:
					return "ARCADE";
				default:
					return "NA";
			}
		}

		/// <summary>
		/// Steps through the modes in ascending value: STEAM_FESTIVAL (-3) goes to -2, VERY_EASY
		/// (0) goes to EASY, and HARD or ARCADE wraps to VERY_EASY, so stepping never lands on
		/// ARCADE.
		/// </summary>
		public void IncrementDifficulty() {
			Array diffModeArray = Enum.GetValues(typeof(DifficultyMode));
			Array.Sort(diffModeArray); // GetValues orders by unsigned value, which puts the negative modes last

			for (int iDM = 0; iDM < diffModeArray.Length; ++iDM) {
				if (this.difficulty == (DifficultyMode) diffModeArray.GetValue(iDM)) {
					if (this.difficulty < DifficultyMode.HARD) {
						this.difficulty = (DifficultyMode) diffModeArray.GetValue(iDM + 1);
					}
					else {
						this.difficulty = DifficultyMode.VERY_EASY;
					}
					break;
				}
			}

			this.WriteToFile();
		}

		public static SaveFile ReadSaveFile(String path) {
			try {
				using (var reader = File.OpenText(path)) {
					// assume this always has at least one object at top (and that first is obj)
					// Any read or parse failure is logged and returns null instead of throwing.
					return JSON.Load(reader.ReadToEnd()).Make<SaveFile>();
				}
			} catch (Exception e) {
				System.Diagnostics.Trace.WriteLine("Couldn't deserialize " + path);
				System.Diagnostics.Trace.WriteLine(e.ToString());
				return null;
			}
		}

		public void DeleteFile() {
			File.Delete(SAVE_DIR + "/" + this.name + ".json");
		}

		/// <summary>
		/// Returns without writing when name is null or empty; otherwise an existing file with the
		/// same name is overwritten.
		/// </summary>
		public void WriteToFile() {
			if (this.name == null) { return; } // old save file version
			if (this.name.Length < 1) { return; }
			System.Diagnostics.Trace.WriteLine("Saving...");
			string savePath = SAVE_DIR + "/" + name + ".json";
			using (var writer = File.CreateText(savePath)) {
				writer.Write(JSON.Dump(this, EncodeOptions.PrettyPrint));
			}
		}
	}
}
