/*
 * Draws a test sprite that spins one degree per tick around an (8, 8) origin, flipped vertically,
 * with its 32×32 collision box drawn as a rectangle.
 */
namespace SteelAssaultCs.Engine.Objects.Misc
{
  using Engine.Components;
  using Graphics;
  using Geometry;
  using RenderNodes;

  class RotTest : GameObject
  {
    [Component]
    public Sprite spr = new Sprite
    {
      spritesheets = { new Sprite.Sheet {
      path = ImageManager.GetImage("Scenes/Test/rotTest.png", RgbColor.GREEN),
      columns = 1, numFrames = 1, width = 32, height = 32} },
      originPt = ORIGIN_PT
    };

    /// <summary>
    /// Static fields are set before any instance field initializer runs, so spr reads a set
    /// ORIGIN_PT even though it is declared earlier.
    /// </summary>
    public static readonly Position ORIGIN_PT = new Position(8, 8);

    [Component]
    public CollisionBox collisionBox = new CollisionBox(0, 0, 32, 32);

    public override void init()
    {
      add(new Renderable() { depth = 29998 });

      add(new RenderPipeline
      {
        new SpriteRenderNode(),
        new RectangleRenderNode()
        {
          bbox = collisionBox,
        }
      });
    }

    public override void update()
    {
      // The modulo keeps the rotation in the range 0 to 359.
      spr.rotation = GameManager.UniversalCounter % (360);
      spr.flipY = true;
    }
  }
}
