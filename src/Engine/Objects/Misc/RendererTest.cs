namespace SteelAssaultCs.Engine.Objects.Misc
{
  using System.Collections.Generic;
  using Engine.Components;
  using Graphics;
  using Geometry;
  using Graphics.DrawCalls;
  using RenderNodes;

  /// <summary>
  /// Renderer showcase: every primitive is emitted from one custom render node, so they are all
  /// drawn in screen coordinates without any camera offset.
  /// </summary>
  class RendererTest : GameObject
  {
    public override void init()
    {
      add(new Renderable() { depth = 29998 });

      add(new RenderPipeline
      {
        new CustomRenderNode(draw)
      });
    }

    public void draw(ICollection<DrawCall> ret)
    {
      // The raw frame counter feeds rotation directly, so the spin speed is tied to the update
      // rate.
      double time = GameManager.UniversalCounter;
      // This is only the x of the rotated circle; the other calls keep literal positions.
      double xpos = 32d;

      // Draw blue bg.
      ret.Add(new RectangleDrawCall()
      {
        color = new RgbColor(0, 0, 48), depth = 50, filled = true,
        rect = new Rectangle(0, 0, Consts.VIEW_WIDTH, Consts.VIEW_HEIGHT)
      });

      // Draw red circle, rotated.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 32, 32), // Not necessary.
        rotation = time, flipX = true,
        pos = new Position(xpos, 32), origin = new Position(8, 8), scaleX = 1, scaleY = 1, offset = new Position(8, 8),
        depth = 1, // Causes the red circle to be in front of the straight line.
      });

      // Draw additive blend straight red line.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/white.png"),
        area = new Rectangle(0, 0, 32, 32),
        pos = new Position(240, 32),
        color = new RgbColor(127, 127, 127),
        depth = 2,
        blendMode = GfxBlendMode.ADD
      });

      // Draw multiply blend straight red line.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/white.png"),
        area = new Rectangle(0, 0, 32, 32),
        pos = new Position(240 - 16, 32 - 16),
        color = new RgbColor(255, 0, 0),
        depth = 1,
        blendMode = GfxBlendMode.MULTIPLY
      });

      // Draw additive blend red circle.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 32, 32), // Not necessary.
        pos = new Position(32, 32),
        blendMode = GfxBlendMode.ADD,
        depth = 0,
      });

      // Draw concave hollow square.
      ret.Add(new RectangleDrawCall()
      {
        rect = new Rectangle(200, 200, 20, 20), color = new RgbColor(0, 255, 0),
      });
      // Draw concave filled square.
      ret.Add(new RectangleDrawCall()
      {
        rect = new Rectangle(240, 200, 20, 20), color = new RgbColor(0, 0, 255), filled = true,
      });

      // Draw barber-poled thin red line.
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(180, 60), new Position(280, 75)),
        color = new RgbColor(255, 0, 0),
        thickness = 1, depth = 0, texture = null
      });
      // Each of the four lines drops by 15 px and darkens by 64 per channel, making a stepped
      // gradient at equal thickness.
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(180, 75), new Position(280, 90)),
        color = new RgbColor(192, 0, 0),
        thickness = 1, depth = 0, texture = null
      });
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(180, 90), new Position(280, 105)),
        color = new RgbColor(128, 0, 0),
        thickness = 1, depth = 0, texture = null
      });
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(180, 105), new Position(280, 120)),
        color = new RgbColor(64, 0, 0),
        thickness = 1, depth = 0, texture = null
      });

      // Draw light shaft.
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(180, 160), new Position(280, 175)),
        // Tint of source texture.
        color = new RgbColor(255, 192, 192),
        thickness = 10, depth = 0,
        // textured line.
        texture = ImageManager.GetImage("Scenes/RendererTest/zipWave.png"),
        transparent = RgbColor.GREEN
      });

      // Draw textured line with animated opaque head.
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(280, 175), new Position(160, 190)),
        color = new RgbColor(255, 192, 192),
        thickness = 10, depth = 0,
        texture = ImageManager.GetImage("Scenes/RendererTest/zipWave.png"),
        transparent = RgbColor.GREEN,
        endHead = new LineDrawCall.Head
        {
          texture = ImageManager.GetImage("Scenes/RendererTest/zipline_hook.png"),
          texRect = new Rectangle(0, 0, 11, 13), transparent = RgbColor.GREEN
        }
      });

      // Draw textured line with fameswitching opaque head.
      ret.Add(new LineDrawCall()
      {
        line = new Line(new Position(150, 100), new Position(160, 190)),
        color = new RgbColor(255, 192, 192),
        thickness = 10, depth = 0,
        texture = ImageManager.GetImage("Scenes/RendererTest/zipWave.png"),
        transparent = RgbColor.GREEN,
        beginHead = new LineDrawCall.Head
        {
          texture = ImageManager.GetImage("Scenes/RendererTest/zipline_hook.png"),
          texRect = new Rectangle(0, 0, 11, 13), transparent = RgbColor.GREEN
        }
      });

      // Run 3 frames per second.
      int texVertOffsetIdx = (GameManager.UniversalCounter / 6) % 3;

      // The laser's head sits on "from", so swapping the endpoints moves the animated head to the
      // other end.
      var from = new Position(80, 100);
      // The segment texture is stretched along the whole from-to length rather than tiled.
      var to = new Position(150, 220);
      // Draw texture-stretched (not seamless) laser line,
      // with textured and animated head on "from".
      ret.Add(new LineDrawCall()
      {
        line = new Line(from, to),
        thickness = 16, depth = 0,
        texture = ImageManager.GetImage("Scenes/RendererTest/laser_seg.png"),
        texVertOffset = 16 * texVertOffsetIdx,
        transparent = RgbColor.GREEN,
        beginHead = new LineDrawCall.Head
        {
          texture = ImageManager.GetImage("Scenes/RendererTest/laser_top.png"),
          texRect = new Rectangle(0, 26 * texVertOffsetIdx, 96, 26),
          transparent = RgbColor.GREEN,
          verticalOffset = 6,
        }
      });

      {
        // Draw screen mask,
        // which sets rest of the screen to specified mask unless
        // set by a draw call.
        var screenMask = new ScreenMaskDrawCall()
        {
          depth = -10,
          maskColor = new RgbColor(127, 127, 127),
        };

        // Keep this at 1 for the mask to cover the screen exactly; other values scale it about the
        // screen centre.
        double scale = 1;
        // For a 258x240 image, pos = (160 - 129*scale, 120 - 120*scale) centres it on a 320x240
        // screen; at scale 1 that is (31, 0).
        screenMask.calls.Add(new TexturedDrawCall()
        {
          texture = ImageManager.GetImage("Scenes/RendererTest/metro_m.png", RgbColor.BLACK),
          area = new Rectangle(0, 0, 258, 240),
          scaleX = scale,
          scaleY = scale,
          pos = new Position(160 - 129 * scale, 120 - 120 * scale),
        });

        // The mask is added as a single call with its own depth, so every call it holds is ordered
        // as one unit.
        ret.Add(screenMask);
      }

      // Draw textured partial red circle.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 32, 32), // Not necessary.
        pos = new Position(128, 32),
        depth = 0,
        shader = ShaderUtil.TurnWhite,
      });
      // Draw textured partial red circle.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 16, 16), // Not necessary.
        pos = new Position(168, 32),
        depth = -1,
        shader = ShaderUtil.TurnPartWhite,
      });

      // Draw shape with its color overridden.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 16, 16), // Not necessary.
        pos = new Position(100, 72),
        depth = -1,
        color = new RgbColor(255, 255, 0),
        shader = ShaderUtil.SolidColor,
      });

      // Draw shape with its color overridden.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 16, 16), // Not necessary.
        pos = new Position(100 + 16, 72),
        depth = -1,
        color = new RgbColor(255, 0, 255),
        shader = ShaderUtil.SolidColor,
      });

      // Draw plant-swaying deferred shape.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 16, 16), // Not necessary.
        pos = new Position(100 + 48, 72),
        depth = -1,
        shader = ShaderUtil.PlantShader,
      });

      // Draw ceiling lights with deferred shape.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/rotTest.png"),
        area = new Rectangle(0, 0, 16, 64), // Not necessary.
        pos = new Position(100 + 90, 72),
        depth = -1,
        shader = ShaderUtil.ConvergenceCeilingLight,
      });

      // Draw Citadel Waterfall, deferred.
      // 444x192.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/RendererTest/capitolPool.png", RgbColor.WHITE), // Last argument is not necessary.
        depth = 6,
        area = new Rectangle(0, 0, 444, 192),
        pos = new Position(0, 30 + 2),
        shader = ShaderUtil.CapitolPool
      });

      // Draw fullscreen water.
      ret.Add(new TexturedDrawCall()
      {
        texture = ImageManager.GetImage("Scenes/white.png", RgbColor.WHITE), // Last argument is not necessary.
        depth = -5,
        area = new Rectangle(0, 0, 320, 240),
        pos = new Position(0, 180),
        shader = ShaderUtil.WaterShader
      });
    }
  }
}
