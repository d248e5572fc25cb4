/*
 * Simulates a rope strung between two fixed end points and draws it as a chain of textured lines
 * with a hook sprite at each end. init places the end points on either side of the object's
 * position and fills ropePoints with 24 evenly spaced interior points. Each update recomputes
 * those points in place, sagging them by an amount that depends on where the player's center sits
 * horizontally between the ends. draw then joins leftPt, the points and rightPt in order, shifted
 * by the camera position into screen space.
 */
namespace SteelAssaultCs.Engine.Objects.Misc
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Components;
  using Geometry;
  using Graphics;
  using Graphics.DrawCalls;
  using RenderNodes;

  class RopeTest : GameObject
  {
    public Position leftPt;
    public Position rightPt;
    public const int NUM_POINTS = 24;
    public List<Position> ropePoints = new List<Position>();

    public override void init()
    {
      add(new Renderable() { depth = 100 });

      add(new RenderPipeline
      {
        new CustomRenderNode(draw)
      });

      Velocity lengthVel = new Velocity();
      lengthVel.magnitude = 96;
      lengthVel.direction = 0;
      // The ends sit 48 units (half of 96) on either side of pos, along direction 0.
      leftPt = new Position(pos - (lengthVel * 0.5).asPos());
      rightPt = new Position(pos + (lengthVel * 0.5).asPos());

      for (int step = 0; step < NUM_POINTS; step++)
      {
        // Dividing by 25 rather than 24 keeps both ends out: x runs from 0.04 to 0.96, so the rope
        // points stay strictly between leftPt and rightPt.
        double x = (step + 1) / 25d;
        Position to = leftPt * (1 - x) + rightPt * x;
        ropePoints.Add(to);
      }
    }

    public override void update()
    {
      Position playerCtr = ObjectUtil.GetPlayerCtr();
      Position horiz = (rightPt - leftPt).normalized();
      Position vert = new Position(-horiz.y, horiz.x);

      // Keep the normal upwards.
      vert.y = Math.Abs(vert.y);

      double playerRelativePos = (playerCtr.x - leftPt.x) / (rightPt.x - leftPt.x);
      double applyBowAmount = 0;
      double botBowPct = 0.125;

      // The bow is only applied while the player is strictly between the ends. At the midpoint of
      // a 96-unit rope it is sin(0.5π)·96·0.125 = 12.
      if (playerRelativePos > 0 && playerRelativePos < 1)
      {
        applyBowAmount = Math.Sin(playerRelativePos * Math.PI)
          * (rightPt - leftPt).magnitude() * botBowPct;
      }

      for (int step = 0; step < NUM_POINTS; step++)
      {
        double x = (step + 1) / 25d;
        Position to = leftPt * (1 - x) + rightPt * x;
        to.y += Math.Sin(x * Math.PI) * vert.y * applyBowAmount;
        // Copy writes into the existing Position objects rather than replacing the list entries.
        ropePoints[step].Copy(to);
      }
    }

    private void draw(ICollection<DrawCall> ret)
    {
      for (int step = 0; step < NUM_POINTS; step++)
      {
        Position from = leftPt;
        // from is only used for the extra segment at step 0, which links leftPt to the first
        // point.
        if (step > 0)
        {
          from = ropePoints[step - 1];
        }
        Position to = rightPt;
        if (step < NUM_POINTS - 1)
        {
          to = ropePoints[step + 1];
        }

        Position center = ropePoints[step];
        LineDrawCall dc = new LineDrawCall
        {
          depth = 100,
          line = new Line(center, to) - GameManager.Camera.view.pos,
          thickness = 2,
          texture = ImageManager.GetImage("Media/Sprites/zipPart.png"),
        };
        ret.Add(dc);

        if (step == 0)
        {
          LineDrawCall dc2 = new LineDrawCall
          {
            depth = 100,
            line = new Line(from, center) - GameManager.Camera.view.pos,
            thickness = 2,
            texture = ImageManager.GetImage("Media/Sprites/zipPart.png"),
          };
          ret.Add(dc2);
        }
      }

      // Draw hooks.
      var endPt = new TexturedDrawCall
      {
        texture = ImageManager.GetImage("Media/Sprites/zipline_hook.png", RgbColor.GREEN),
        area = new Rectangle(0, 0, 11, 13),
        pos = leftPt - GameManager.Camera.view.pos - new Position(6, 6),
        origin = new Position(6, 6),
        rotation = leftPt.angleTo(ropePoints.First()),
      };
      ret.Add(endPt);

      // Starts from the left hook's settings and overrides only its position and its rotation
      // toward the last rope point.
      var endPt2 = new TexturedDrawCall(endPt);
      endPt2.pos = rightPt - GameManager.Camera.view.pos - new Position(6, 6);
      endPt2.rotation = rightPt.angleTo(ropePoints.Last());
      ret.Add(endPt2);
    }
  }
}
