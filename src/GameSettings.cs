/*
 * Holds the player's options as public fields, reads them from a JSON file by reflection and
 * writes them back the same way. Field initializers supply values for keys missing from a readable
 * file. A file that cannot be read or parsed instead gets a separate full set of values assigned
 * in the catch block. The two control properties present the flat key and button fields as
 * dictionaries keyed by Controller; being properties, they are neither loaded nor saved, but the
 * fields behind them are.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Microsoft.Xna.Framework.Input;
using SDL2;
using TinyJSON;
using SteelAssaultCs.Controls;

namespace SteelAssaultCs {

    class GameSettings {
        /// <summary>
        /// Stored in JSON as its integer position, OFF = 0 through FULL = 4, so reordering members
        /// changes the meaning of existing files.
        /// </summary>
        public enum DiscreteScale {
            OFF,
            LO,
            MED,
            HI,
            FULL
        }

        public bool dialogueBoxes = true;

        public bool fullscreen;
        public int windowMult = 3;
        public bool vsync = true;
        public bool framerateLimit;

        public bool bilinearFilter = true;
        public bool crtFilter = true;
        public DiscreteScale crtCurvature;
        public bool crtScanlines = true;

        public bool borderArt = false;

        public DiscreteScale musicVolume = DiscreteScale.FULL;
        public DiscreteScale sfxVolume = DiscreteScale.FULL;

        /// <summary>
        /// The getter builds a new dictionary on every call, so editing the returned map changes
        /// nothing until it is assigned back. The setter updates only the actions present in the
        /// given map.
        /// </summary>
        public Dictionary<Controller, int> keyboardControls {
            get {
                return new Dictionary<Controller, int>() {
                    { Controller.UP, kbUp },
                    { Controller.DOWN, kbDown },
                    { Controller.LEFT, kbLeft },
                    { Controller.RIGHT, kbRight },
                    { Controller.A, kbA },
                    { Controller.B, kbB },
                    { Controller.C, kbC },
                    { Controller.START, kbStart }
                };
            }
            set {
                if (value.ContainsKey(Controller.UP)) kbUp = value[Controller.UP];
                if (value.ContainsKey(Controller.DOWN)) kbDown = value[Controller.DOWN];
                if (value.ContainsKey(Controller.LEFT)) kbLeft = value[Controller.LEFT];
                if (value.ContainsKey(Controller.RIGHT)) kbRight = value[Controller.RIGHT];
                if (value.ContainsKey(Controller.A)) kbA = value[Controller.A];
                if (value.ContainsKey(Controller.B)) kbB = value[Controller.B];
                if (value.ContainsKey(Controller.C)) kbC = value[Controller.C];
                if (value.ContainsKey(Controller.START)) kbStart = value[Controller.START];
            }
        }
        /// <summary>
        /// Raw key codes; these initial values differ from the ones LoadFromJson assigns when the
        /// file can't be read.
        /// </summary>
        public int kbUp = 73;
        public int kbDown = 74;
        public int kbLeft = 71;
        public int kbRight = 72;
        public int kbA = 65;
        public int kbB = 18;
        public int kbC = 22;
        public int kbStart = 58;


        public bool EasternButtons {
            get {
                return btnPrompts == PromptType.SWITCH;
            }
        }

        public bool enableController = true;
        public PromptType btnPrompts = PromptType.GENERIC_360;

        /// <summary>
        /// Stick directions are encoded as 500/502 for up/down and 400/402 for left/right, plus ten
        /// times cntJoy. Buttons are 600 plus their index. With cntJoy 2, UP is 520 and LEFT is
        /// 420; with cntA 0, A is 600.
        /// </summary>
        public Dictionary<Controller, int> controllerControls {
            get {
                return new Dictionary<Controller, int>() {
                    { Controller.UP, 500 + cntJoy * 10 },
                    { Controller.DOWN, 502 + cntJoy * 10 },
                    { Controller.LEFT, 400 + cntJoy * 10 },
                    { Controller.RIGHT, 402 + cntJoy * 10 },
                    { Controller.A, 600 + cntA },
                    { Controller.B, 600 + cntB },
                    { Controller.C, 600 + cntC },
                    { Controller.START, 600 + cntStart }
                };
            }
            set {
                // Decoding keeps the tens digit: 522 / 10 = 52, and 52 % 10 = 2. So cntJoy
                // round-trips only for values 0 to 9, and each direction present overwrites it, so
                // RIGHT wins when all four are given.
                if (value.ContainsKey(Controller.UP)) cntJoy = (value[Controller.UP] / 10) % 10;
                if (value.ContainsKey(Controller.DOWN)) cntJoy = (value[Controller.DOWN] / 10) % 10;
                if (value.ContainsKey(Controller.LEFT)) cntJoy = (value[Controller.LEFT] / 10) % 10;
                if (value.ContainsKey(Controller.RIGHT)) cntJoy = (value[Controller.RIGHT] / 10) % 10;
                // Button values lose the 600 offset that the getter adds.
                if (value.ContainsKey(Controller.A)) cntA = value[Controller.A] - 600;
                if (value.ContainsKey(Controller.B)) cntB = value[Controller.B] - 600;
                if (value.ContainsKey(Controller.C)) cntC = value[Controller.C] - 600;
                if (value.ContainsKey(Controller.START)) cntStart = value[Controller.START] - 600;
            }
        }

        /// <summary>
        /// Constants are literal fields and frameMs/maxFrameMs are static, so SaveToJson writes
        /// none of them.
        /// </summary>
        public const int FRAMERATE = 60;
        public const int MIN_FRAMERATE = 15;
        public const int MAX_FRAMERATE = 120;

        /// <summary>
        /// About 16.67 ms per frame at 60 fps; maxFrameMs is four frames, about 66.67 ms.
        /// </summary>
        public static double frameMs = 1000.0 / FRAMERATE;
        public static double maxFrameMs = frameMs * 4;

        public int cntJoy = 2;
        public int cntA = 0;
        public int cntB = 1;
        public int cntC = 2;
        public int cntStart = 6;

        public bool canDie = true;

        /// <summary>
        /// Saved as a JSON string through the ToString branch of SaveToJson.
        /// </summary>
        public string bootArea = "";

        /// <summary>
        /// Starts from a default-initialized object, so any field missing from the file keeps its
        /// initializer value.
        /// </summary>
        public static GameSettings LoadFromJson(string filename) {
            GameSettings settings = new GameSettings();

            ProxyObject deserialized;

            try {
                // Read the file and deserialize it
                var fileText = File.ReadAllText(filename);
                var rawObject = JSON.Load(fileText);
                deserialized = rawObject as ProxyObject;
            } catch {
                // Reached on any failure to read or parse the file, such as a missing file. Every
                // field is set explicitly here, so the result does not depend on the initializers,
                // and nothing is written back to disk.
                settings.dialogueBoxes = true;
                settings.fullscreen = true;
                settings.windowMult = 3;
                settings.vsync = true;
                settings.framerateLimit = false;
                settings.bilinearFilter = true;
                settings.crtFilter = true;
                settings.crtCurvature = DiscreteScale.OFF;
                settings.crtScanlines = true;
                settings.borderArt = false;
                settings.musicVolume = DiscreteScale.HI;
                settings.sfxVolume = DiscreteScale.HI;
                settings.kbUp = 38;
                settings.kbDown = 40;
                settings.kbLeft = 37;
                settings.kbRight = 39;
                settings.kbA = 65;
                settings.kbB = 83;
                settings.kbC = 68;
                settings.kbStart = 13;
                settings.enableController = true;
                settings.btnPrompts = PromptType.GENERIC_360;
                settings.cntJoy = 2;
                settings.cntA = 0;
                settings.cntB = 1;
                settings.cntC = 2;
                settings.cntStart = 6;
                settings.canDie = true;
                settings.bootArea = string.Empty;

                // For this platform string, fullscreen, the frame limit and SWITCH prompts are
                // forced.
                if (SDL.SDL_GetPlatform().Equals("Nintendo Switch")) {
                    settings.fullscreen = true;
                    settings.framerateLimit = true;
                    settings.btnPrompts = PromptType.SWITCH;
                }

                return settings;
            }

            // For each field in GameSettings
            var fields = typeof(GameSettings).GetFields();
            // GetFields returns public fields only, matched to JSON keys by exact name; keys with
            // no matching field are ignored.
            foreach (var field in fields) {
                string fieldName = field.Name;
                // Run a bunch of checks to see if the value exists and is is a type we recognize
                Variant value;
                // Enum fields are read from the stored integer, so "musicVolume": 3 becomes HI.
                if (deserialized.TryGetValue(fieldName, out value)) {
                    // Fields of other types are skipped here, so they keep their defaults on load.
                    if (field.FieldType == typeof(int))
                        field.SetValue(settings, (int)value);
                    else if (field.FieldType == typeof(string))
                        field.SetValue(settings, (string)value);
                    else if (field.FieldType == typeof(double))
                        field.SetValue(settings, (double)value);
                    else if (field.FieldType == typeof(bool))
                        field.SetValue(settings, (bool)value);
                    else if (field.FieldType == typeof(DiscreteScale))
                        field.SetValue(settings, (DiscreteScale)(int)value);
                    else if (field.FieldType == typeof(PromptType))
                        field.SetValue(settings, (PromptType)(int)value);
                }
            }

            return settings;
        }

        /// <summary>
        /// Writes every public instance field that is not const, so the file uses the same names
        /// LoadFromJson looks up. Properties such as keyboardControls are skipped, but their
        /// backing kb and cnt fields are saved.
        /// </summary>
        public void SaveToJson(string filename) {
            var t = GetType();
            ProxyObject serialized = new ProxyObject();

            // For each public field in GameSettings
            foreach (var field in t.GetFields()) {
                if (field.IsPublic && !field.IsStatic && !field.IsLiteral) {
                    string fieldName = field.Name;
                    object fieldValue = field.GetValue(this);

                    // Run a bunch of checks to add the value in a way we recognize and TinyJSON can serialize
                    if (fieldValue is int) {
                        int intValue = (int)fieldValue;
                        serialized[fieldName] = new ProxyNumber(intValue);
                    } else if (fieldValue is bool) {
                        bool boolValue = (bool)fieldValue;
                        serialized[fieldName] = new ProxyBoolean(boolValue);
                    } else if (fieldValue is Enum) {
                        // Only supports enums with integer backing
                        Enum enumValue = fieldValue as Enum;
                        // Enums are written as their integer value, matching the (int) casts used
                        // when loading.
                        serialized[fieldName] = new ProxyNumber(Convert.ToInt32(enumValue));
                    } else {
                        // Default to string for non-primitive types
                        serialized[fieldName] = new ProxyString(fieldValue.ToString());
                    }
                }
            }

            // Write the file
            using (var writer = File.CreateText(filename)) {
                // File.CreateText replaces any existing file, and the using block closes it after
                // the pretty-printed dump is written.
                writer.Write(JSON.Dump(serialized, EncodeOptions.PrettyPrint));
            }
        }

    }

}
