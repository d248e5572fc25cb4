using Microsoft.Xna.Framework.Graphics;

namespace SteelAssaultCs.Graphics
{
    /// <summary>
    /// The shaders the code names. Their effect files are missing art: each is backed by MonoGame's
    /// built-in SpriteEffect, which draws the image unchanged (tinted by the call's colour), so
    /// each stays a distinct shader that batches apart from the others.
    /// </summary>
    static class ShaderUtil
    {
        public static GameShader ScanlineFilter;
        public static GameShader ConvergenceCeilingLight;
        public static GameShader TurnWhite;
        public static GameShader TurnPartWhite;
        public static GameShader SolidColor;
        public static GameShader PlantShader;
        public static GameShader CapitolPool;
        public static GameShader WaterShader;

        /// <summary>
        /// Needs the graphics device, so it runs from Game.Initialize.
        /// </summary>
        public static void Init()
        {
            ScanlineFilter = Make();
            ConvergenceCeilingLight = Make();
            TurnWhite = Make();
            TurnPartWhite = Make();
            SolidColor = Make();
            PlantShader = Make();
            CapitolPool = Make();
            WaterShader = Make();
        }

        /// <summary>
        /// Hands the CRT settings to the scanline filter's parameters; an effect without such
        /// parameters (the placeholder has none) is left as it is.
        /// </summary>
        public static void UpdateSettings(GameSettings settings)
        {
            EffectParameterCollection parameters = ScanlineFilter.backing.Parameters;
            parameters["curvature"]?.SetValue((float)settings.crtCurvature / (float)GameSettings.DiscreteScale.FULL);
            parameters["scanlines"]?.SetValue(settings.crtScanlines ? 1f : 0f);
        }

        private static GameShader Make()
        {
            return new GameShader(new SpriteEffect(Game.Graphics.GraphicsDevice));
        }
    }
}
