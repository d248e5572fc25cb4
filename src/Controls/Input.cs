using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SteelAssaultCs.Controls
{
    /// <summary>
    /// The state of each Controller function, read once a frame from the keyboard (bindings of
    /// Settings.keyboardControls, Keys values) and player one's pad (controllerControls, while
    /// enableController is set). A function is down when any of its bindings is.
    /// </summary>
    static class Input
    {
        /// <summary>Per-function values, indexed by the Controller enum.</summary>
        public class PerControl<T>
        {
            private readonly T[] values = new T[(int)Controller.COUNT];

            public T this[Controller c]
            {
                get { return values[(int)c]; }
                internal set { values[(int)c] = value; }
            }
        }

        /// <summary>The value TimeDown / TimeReleased hold while the function is not in that state.</summary>
        public const int NEVER = int.MaxValue;

        public static readonly PerControl<bool> IsDown = new PerControl<bool>();
        /// <summary>Down this frame and not the last.</summary>
        public static readonly PerControl<bool> IsPressed = new PerControl<bool>();
        /// <summary>Frames held, 1 on the frame of the press; NEVER while up.</summary>
        public static readonly PerControl<int> TimeDown = new PerControl<int>();
        /// <summary>Frames since let go, 1 on the frame of the release; NEVER while held.</summary>
        public static readonly PerControl<int> TimeReleased = new PerControl<int>();

        private const float STICK_THRESHOLD = 0.5f;

        public static void Init()
        {
            for (Controller c = 0; c < Controller.COUNT; c++)
            {
                IsDown[c] = false;
                IsPressed[c] = false;
                TimeDown[c] = NEVER;
                TimeReleased[c] = NEVER;
            }
        }

        public static void Update()
        {
            bool pad = Game.Settings.enableController;
            Update(Keyboard.GetState(), pad ? GamePad.GetState(PlayerIndex.One) : default(GamePadState));
        }

        internal static void Update(KeyboardState keyboard, GamePadState gamePad)
        {
            Dictionary<Controller, int> keys = Game.Settings.keyboardControls;
            Dictionary<Controller, int> buttons = Game.Settings.enableController ? Game.Settings.controllerControls : null;
            for (Controller c = 0; c < Controller.COUNT; c++)
            {
                bool down = keyboard.IsKeyDown((Keys)keys[c]) || (buttons != null && IsPadDown(gamePad, buttons[c]));
                IsPressed[c] = down && !IsDown[c];
                if (down)
                {
                    TimeDown[c] = IsDown[c] ? Count(TimeDown[c]) : 1;
                    TimeReleased[c] = NEVER;
                }
                else
                {
                    TimeReleased[c] = IsDown[c] ? 1 : Count(TimeReleased[c]);
                    TimeDown[c] = NEVER;
                }
                IsDown[c] = down;
            }
        }

        private static int Count(int frames)
        {
            return frames == NEVER ? NEVER : frames + 1;
        }

        /// <summary>
        /// 400 + 10 * axis + 0 / 2 is left / right and 500 + 10 * axis + 0 / 2 up / down on the
        /// ControllerAxis axis; 600 + n is ControllerButton n.
        /// </summary>
        private static bool IsPadDown(GamePadState pad, int code)
        {
            if (code >= 600)
            {
                switch ((ControllerButton)(code - 600))
                {
                    case ControllerButton.A: return pad.Buttons.A == ButtonState.Pressed;
                    case ControllerButton.B: return pad.Buttons.B == ButtonState.Pressed;
                    case ControllerButton.X: return pad.Buttons.X == ButtonState.Pressed;
                    case ControllerButton.Y: return pad.Buttons.Y == ButtonState.Pressed;
                    case ControllerButton.BACK: return pad.Buttons.Back == ButtonState.Pressed;
                    case ControllerButton.GUIDE: return pad.Buttons.BigButton == ButtonState.Pressed;
                    case ControllerButton.START: return pad.Buttons.Start == ButtonState.Pressed;
                    case ControllerButton.LEFT_STICK: return pad.Buttons.LeftStick == ButtonState.Pressed;
                    case ControllerButton.RIGHT_STICK: return pad.Buttons.RightStick == ButtonState.Pressed;
                    case ControllerButton.LEFT_SHOULDER: return pad.Buttons.LeftShoulder == ButtonState.Pressed;
                    case ControllerButton.RIGHT_SHOULDER: return pad.Buttons.RightShoulder == ButtonState.Pressed;
                    case ControllerButton.LEFT_TRIGGER: return pad.Triggers.Left > STICK_THRESHOLD;
                    case ControllerButton.RIGHT_TRIGGER: return pad.Triggers.Right > STICK_THRESHOLD;
                    default: return false;
                }
            }
            bool vertical = code / 100 == 5;
            bool positive = code % 10 == 2;
            Vector2 stick;
            switch ((ControllerAxis)(code / 10 % 10))
            {
                case ControllerAxis.LEFT: stick = pad.ThumbSticks.Left; break;
                case ControllerAxis.RIGHT: stick = pad.ThumbSticks.Right; break;
                case ControllerAxis.DPAD:
                    if (vertical) return (positive ? pad.DPad.Down : pad.DPad.Up) == ButtonState.Pressed;
                    return (positive ? pad.DPad.Right : pad.DPad.Left) == ButtonState.Pressed;
                default: return false;
            }
            // MonoGame's stick Y is positive upward; flipped so that down, like right, is positive.
            float value = vertical ? -stick.Y : stick.X;
            return positive ? value > STICK_THRESHOLD : value < -STICK_THRESHOLD;
        }
    }
}
