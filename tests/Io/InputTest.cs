/*
 * Feeds hand-built keyboard and gamepad states into Input.Update one frame at a time and checks
 * the per-control arrays: IsDown, IsPressed for the first down frame, and the TimeDown and
 * TimeReleased frame counters. Bindings come from Game.Settings, so each test that changes them
 * restores the old value in finally and calls Input.Init to clear counters left by its frames.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using SteelAssaultCs.Controls;

namespace SteelAssaultCs.Tests {
    public class InputTest {
        /// <summary>
        /// One frame with exactly the given keys held and an empty gamepad state.
        /// </summary>
        static void Frame(params Keys[] keys) => Input.Update(new KeyboardState(keys), default(GamePadState));

        [Fact]
        public void CountsPressHoldAndRelease() {
            TestGame.Run(() => {
                // Init comes first so counters left by earlier tests don't leak in. After it A has
                // never been released, which is why TimeReleased reads NEVER below.
                Input.Init();
                Keys a = (Keys)Game.Settings.kbA;

                Frame(a);
                Assert.True(Input.IsDown[Controller.A]);
                Assert.True(Input.IsPressed[Controller.A]);
                // TimeDown counts held frames and starts at 1 on the pressing frame.
                Assert.Equal(1, Input.TimeDown[Controller.A]);
                Assert.Equal(Input.NEVER, Input.TimeReleased[Controller.A]);
                Assert.False(Input.IsDown[Controller.B]);

                Frame(a);
                Frame(a);
                // IsPressed is true only on the first down frame. By the third held frame TimeDown
                // reads 3.
                Assert.False(Input.IsPressed[Controller.A]);
                Assert.Equal(3, Input.TimeDown[Controller.A]);

                Frame();
                Assert.False(Input.IsDown[Controller.A]);
                Assert.False(Input.IsPressed[Controller.A]);
                // On release the counters swap roles: TimeReleased starts at 1 and grows each
                // frame, while TimeDown goes back to NEVER.
                Assert.Equal(1, Input.TimeReleased[Controller.A]);
                Assert.Equal(Input.NEVER, Input.TimeDown[Controller.A]);
                Frame();
                Assert.Equal(2, Input.TimeReleased[Controller.A]);

                Frame(a);
                Assert.True(Input.IsPressed[Controller.A]);
                Input.Init();
            });
        }

        [Fact]
        public void KeyboardBindingComesFromSettings() {
            TestGame.Run(() => {
                int old = Game.Settings.kbC;
                try {
                    Input.Init();
                    // Assigning a new map binds C to Z alone. The very next Update reads it, so
                    // the key that was bound to C no longer presses it.
                    Game.Settings.keyboardControls = new Dictionary<Controller, int> { { Controller.C, (int)Keys.Z } };
                    Frame((Keys)old);
                    Assert.False(Input.IsDown[Controller.C]);
                    Frame(Keys.Z);
                    Assert.True(Input.IsPressed[Controller.C]);
                } finally {
                    Game.Settings.kbC = old;
                    Input.Init();
                }
            });
        }

        [Theory]
        [InlineData(Buttons.DPadDown, Controller.DOWN, 2)]
        [InlineData(Buttons.DPadLeft, Controller.LEFT, 2)]
        [InlineData(Buttons.Start, Controller.START, 2)]
        [InlineData(Buttons.LeftThumbstickUp, Controller.UP, 0)]
        public void PadBindingsDecodeAxesAndButtons(Buttons button, Controller expected, int joy) {
            TestGame.Run(() => {
                int oldJoy = Game.Settings.cntJoy;
                try {
                    Input.Init();
                    Game.Settings.cntJoy = joy;
                    // The stick row also pushes the left stick fully up, so the stick vector and
                    // the button flag agree. The other rows keep the stick centred.
                    Vector2 stick = button == Buttons.LeftThumbstickUp ? new Vector2(0, 1) : Vector2.Zero;
                    Input.Update(default(KeyboardState), new GamePadState(stick, Vector2.Zero, 0, 0, button));
                    // Every other control must stay up, so one pad input maps to exactly one
                    // control.
                    for (Controller c = 0; c < Controller.COUNT; c++) {
                        Assert.Equal(c == expected, Input.IsDown[c]);
                    }
                    // With enableController off, the same pad state presses nothing.
                    Game.Settings.enableController = false;
                    Input.Update(default(KeyboardState), new GamePadState(stick, Vector2.Zero, 0, 0, button));
                    Assert.False(Input.IsDown[expected]);
                } finally {
                    Game.Settings.cntJoy = oldJoy;
                    Game.Settings.enableController = true;
                    Input.Init();
                }
            });
        }
    }
}
