/*
 * Runs the game loop. It creates the graphics device manager and applies the display settings.
 * Each frame it updates input and the game manager, renders the scene into a fixed-size offscreen
 * buffer, and draws that buffer scaled and centred onto the window. Static fields hold state that
 * other code shares, such as the loaded settings, the random generator and the sprite batch. The
 * device-reset handler computes the scale and centre points that Draw uses. Initialize must run
 * before Update or Draw because it creates the render targets, sprite batch and frame timer they
 * depend on.
 */
using System;
using System.Diagnostics;
using SDL2;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelAssaultCs.Utility;


namespace SteelAssaultCs {
    class Game : Microsoft.Xna.Framework.Game {

        /// <summary>
        /// Cleared on Escape or by OnExiting; once it is false, the next Update exits instead of
        /// updating.
        /// </summary>
        public static bool IsOpen = true;
        /// <summary>
        /// Read from the settings file during type initialization, before the constructor's
        /// Graphics check runs.
        /// </summary>
        public static GameSettings Settings = GameSettings.LoadFromJson(Consts.SETTINGS_FILE);

        /// <summary>
        /// Shared by MathUtil.GaussianRandom and MiscUtil.Shuffle.
        /// </summary>
        public static Random RNG = new Random();

        public static Engine.GameManager Manager = new Engine.GameManager();

        public static GraphicsDeviceManager Graphics = null;
        /// <summary>
        /// Two targets at the fixed buffer resolution; Draw renders into the one at
        /// CurrentBackbuffer and then switches to the other.
        /// </summary>
        public static RenderTarget2D[] Backbuffer = null;
        public static int CurrentBackbuffer = 0;

        public static SpriteBatch SpriteBatch = null;

        /// <summary>
        /// Restarted at the top of each Update, so its elapsed time counts from the start of the
        /// current frame.
        /// </summary>
        public static Stopwatch FrameTimer = null;

        /// <summary>
        /// Set after each completed Draw and never cleared here.
        /// </summary>
        public static bool HasDrawn = false;

        /// <summary>
        /// Written only by OnDeviceReset and read by Draw to fit the buffer to the window.
        /// </summary>
        private static float BufferScale;
        private static Vector2 BufferOrigin;
        private static Vector2 BufferLocation;


        public static bool IsPCBuild = true;  // assume until platform lets us know otherwise
        public static bool ConnectToSteam = false;  // assume until platform lets us know otherwise

        public static bool IsSteamRunning = true;  // assume until platform lets us know otherwise

        #region GAME LOOP METHODS

        /// <summary>
        /// Only the first instance creates the device manager, because Graphics is static and later
        /// instances return early. On the one platform string matched here, the window is made
        /// resizable and fullscreen.
        /// </summary>
        public Game() {
            if (Graphics != null) {
                return;
            }

            Graphics = new GraphicsDeviceManager(this);

            if (SDL.SDL_GetPlatform().Equals("Nintendo Switch")) {
                Window.AllowUserResizing = true;
                Graphics.IsFullScreen = true;
            }
            // Subscribing here makes every device reset recompute the buffer scale and centre
            // points.
            Graphics.DeviceReset += new EventHandler<EventArgs>(OnDeviceReset);
        }

        ~Game() { 
        }

        /// <summary>
        /// Fits the buffer inside the viewport without stretching. A viewport wider than the
        /// buffer's aspect ratio is limited by height; otherwise it is limited by width. For
        /// example, a 1920×1080 viewport and a 4:3 buffer 240 pixels tall give 1.78 &gt; 1.33, so
        /// the scale is 1080 / 240 = 4.5 and bars appear at the sides.
        /// </summary>
        private void OnDeviceReset(object sender, EventArgs e) {
            GraphicsDeviceManager manager = (GraphicsDeviceManager)sender;
            Viewport viewport = manager.GraphicsDevice.Viewport;
            if (viewport.AspectRatio > (float)Consts.BUFFER_WIDTH / Consts.BUFFER_HEIGHT) {

                BufferScale = ((float)viewport.Height) / Consts.BUFFER_HEIGHT;
            } else {

                BufferScale = ((float)viewport.Width) / Consts.BUFFER_WIDTH;
            }
            // Drawing the buffer with its centre as origin, placed at the viewport's centre, keeps
            // the scaled image centred at any scale.
            BufferOrigin = new Vector2(Consts.BUFFER_WIDTH / 2, Consts.BUFFER_HEIGHT / 2);
            BufferLocation = new Vector2(viewport.Width / 2, viewport.Height / 2);
        }


        public static void RefreshVsync() {
            Graphics.SynchronizeWithVerticalRetrace = Settings.vsync;
            Graphics.ApplyChanges();
        }

        public static void SetFramerateLimit() {
            // With a fixed time step the framework calls Update at its target rate rather than
            // once per rendered frame.
            EntryPoint.Game.IsFixedTimeStep = Settings.framerateLimit;
            Graphics.ApplyChanges();
        }

        /// <summary>
        /// Sizes the window to a whole multiple of the buffer; windowMult 3 gives three times the
        /// buffer's width and height. Does nothing while fullscreen.
        /// </summary>
        public static void SetWindowSize() {
            if (!Graphics.IsFullScreen) {
                Graphics.PreferredBackBufferWidth = Consts.BUFFER_WIDTH * Settings.windowMult;
                Graphics.PreferredBackBufferHeight = Consts.BUFFER_HEIGHT * Settings.windowMult;
                Graphics.ApplyChanges();
            }
        }

        /// <summary>
        /// The preferred size is reset only when switching between windowed and fullscreen.
        /// Fullscreen takes the adapter's current display mode; windowed returns to the buffer
        /// multiple. ApplyChanges runs in either case.
        /// </summary>
        public static void SetFullscreen() {
            if (Graphics.IsFullScreen != Settings.fullscreen) {
                Graphics.IsFullScreen = Settings.fullscreen;
                if (Graphics.IsFullScreen) {
                    DisplayMode displayMode = Graphics.GraphicsDevice.Adapter.CurrentDisplayMode;
                    Graphics.PreferredBackBufferWidth = displayMode.Width;
                    Graphics.PreferredBackBufferHeight = displayMode.Height;
                } else {
                    Graphics.PreferredBackBufferWidth = Consts.BUFFER_WIDTH * Settings.windowMult;
                    Graphics.PreferredBackBufferHeight = Consts.BUFFER_HEIGHT * Settings.windowMult;
                }
            }

            Graphics.ApplyChanges();
        }


        protected override void Initialize() {
            Trace.Listeners.Add(new ConsoleTraceListener(true));

            // SetFullscreen must come before SetWindowSize, because SetWindowSize skips when
            // IsFullScreen is true, so only windowed mode gets the multiplied size.
            SetFullscreen();
            SetWindowSize();
            RefreshVsync();
            SetFramerateLimit();
            Graphics.GraphicsDevice.Clear(Color.Black);
            Graphics.ApplyChanges();

            // Create backbuffers
            Backbuffer = new RenderTarget2D[2];
            // PreserveContents keeps the target's pixels across render-target switches.
            Backbuffer[0] = new RenderTarget2D(GraphicsDevice, Consts.BUFFER_WIDTH, Consts.BUFFER_HEIGHT, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24, 0, RenderTargetUsage.PreserveContents);
            Backbuffer[1] = new RenderTarget2D(GraphicsDevice, Consts.BUFFER_WIDTH, Consts.BUFFER_HEIGHT, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24, 0, RenderTargetUsage.PreserveContents);

            // Shaders are set up after the device exists and take the current settings before any
            // Draw.
            SteelAssaultCs.Graphics.ShaderUtil.Init();
            SteelAssaultCs.Graphics.ShaderUtil.UpdateSettings(Settings);

            // Created only once, even if Initialize runs again.
            if (SpriteBatch == null) {
                SpriteBatch = new SpriteBatch(GraphicsDevice);
            }

            Manager.init();

            Controls.Input.Init();

            FrameTimer = new Stopwatch();
            FrameTimer.Start();

            // Called after the game's own setup, so the framework's content loading finds the
            // manager and input already initialised.
            base.Initialize();

            Window.Title = "STEEL ASSAULT";
        }

        /// <summary>
        /// Escape or a cleared IsOpen exits and disposes audio without updating. Otherwise input is
        /// read before the manager updates, so game logic sees this frame's controls.
        /// </summary>
        protected override void Update(GameTime gameTime) {
            FrameTimer.Reset();
            FrameTimer.Start();

            if (Keyboard.GetState().IsKeyDown(Keys.Escape) || !IsOpen) {
                IsOpen = false;
                Exit();
                Audio.AudioManager.Dispose();
                return;
            }
            
            if (IsOpen) {
                Controls.Input.Update();
                Manager.update();
            }


            base.Update(gameTime);

        }

        protected override void BeginRun() {
            
        }

        /// <summary>
        /// Renders the scene into the current offscreen target, then clears the window and draws
        /// that target centred. It is scaled by BufferScale times the camera zoom and tinted by the
        /// manager's fade colour.
        /// </summary>
        protected override void Draw(GameTime gameTime) {
            
            GraphicsDevice.SetRenderTarget(Backbuffer[CurrentBackbuffer]);
            GraphicsDevice.Clear(Color.Black);

            Manager.render(-1);

            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);

            Effect ShaderBacking = null;
            if (Settings.crtFilter) {
                // The CRT shader is used only when the output is larger than the buffer, that is,
                // fullscreen or a window multiplier above 1.
                bool screenIsBiggerThanWindow = Settings.fullscreen || Settings.windowMult > 1;
                // Store the shader if we're using it
                if (screenIsBiggerThanWindow) {
                    ShaderBacking = SteelAssaultCs.Graphics.ShaderUtil.ScanlineFilter.backing;
                }
            }

            SteelAssaultCs.Graphics.RgbColor fade = SteelAssaultCs.Graphics.RgbColor.GetFadeColor(Manager.fadeAlpha, 1);
            SamplerState sampler = null;
            // A null sampler leaves SpriteBatch on its default linear sampling; point sampling
            // keeps pixel edges hard when bilinear filtering is off.
            if (!Settings.bilinearFilter) sampler = SamplerState.PointClamp;
            SpriteBatch.Begin(SpriteSortMode.Deferred, null, sampler, null, null, ShaderBacking);

            SpriteBatch.Draw(Backbuffer[CurrentBackbuffer],
                BufferLocation,
                null,
                new Color(fade.r, fade.g, fade.b, fade.a),
                0,
                BufferOrigin,
                BufferScale * (float)Engine.GameManager.Camera.zoom,
                SpriteEffects.None,
                0);

            SpriteBatch.End();

            base.Draw(gameTime);

            HasDrawn = true;

            // The mask wraps the index because the array length is 2, a power of two: 0 becomes 1
            // and 1 becomes 0.
            CurrentBackbuffer = (CurrentBackbuffer + 1) & (Backbuffer.Length - 1);
        }

        /// <summary>
        /// Marks the game closed and releases loaded images before the framework shuts down.
        /// </summary>
        protected override void OnExiting(System.Object sender, System.EventArgs args) {
            IsOpen = false;
            SteelAssaultCs.Graphics.ImageManager.Dispose();
            base.OnExiting(sender, args);
        }




        #endregion
    }
}
