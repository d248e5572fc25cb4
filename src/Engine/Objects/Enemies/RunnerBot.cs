/*
 * Drives a running robot enemy with a state machine chosen at spawn and stepped once per frame
 * unless the robot is hurt or dying. A normal spawn waits in JumpOnscreen until visible, leaps
 * toward the player's side and then runs in RunToOtherSide, jumping whenever it leaves the floor.
 * With the "climb" attribute it instead hangs from a collideable in ClimbIdling, edges along it in
 * Climbing, and drops into RunToOtherSide on landing. RunToOtherSide has no exit; it marks the
 * robot for deletion once it is far off camera.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using System;
using System.Linq;
using Effects = SteelAssaultCs.Engine.Objects.Effects;

namespace SteelAssaultCs.Engine.Objects.Enemies {
  internal class RunnerBot : GameObject {
    [Component]
    public readonly CollisionBox collisionBox = new CollisionBox(32, 20, 21, 33);
    [Component]
    public readonly AttackBox attackBox = new AttackBox(37, 23, 11, 27);
    private const int MAX_HEALTH = 1;
    public static readonly Position ORIGIN_PT = new Position(43, 33);

    // State machine/animation state
    [Component] public readonly Animation       anim = new Animation("Animations/runnerBot.json");
    [Component] public Direction                dir = Direction.LEFT;
    [Component] public Velocity                 vel = new Velocity();
    [Component] public GameShader               shader;

    // Extra stuff
    [Component] public PartsList                parts = new PartsList() {
      sheet = ImageManager.GetImage("Media/Sprites/RunnerBot/parts.png"),
      parts = new System.Collections.Generic.List<Geometry.Rectangle>() {
        new Geometry.Rectangle(x: 0, y: 4, width: 18, height: 10),   // head
        new Geometry.Rectangle(x: 32, y: 0, width: 6, height: 9),    // pipe
        new Geometry.Rectangle(x: 26, y: 11, width: 21, height: 14), // chest
        new Geometry.Rectangle(x: 55, y: 11, width: 4, height: 6),   // back pipe (bg)
        new Geometry.Rectangle(x: 20, y: 19, width: 4, height: 6),   // back pipe (fg)
        new Geometry.Rectangle(x: 3, y: 23, width: 16, height: 7),   // arm
        new Geometry.Rectangle(x: 50, y: 27, width: 17, height: 6),  // forearm pt.1
        new Geometry.Rectangle(x: 32, y: 27, width: 8, height: 12),  // forearm pt.2
        new Geometry.Rectangle(x: 24, y: 40, width: 7, height: 6),   // leg pt.1
        new Geometry.Rectangle(x: 41, y: 41, width: 5, height: 7),   // leg pt.2
        new Geometry.Rectangle(x: 23, y: 48, width: 10, height: 12), // leg pt.3
        new Geometry.Rectangle(x: 43, y: 48, width: 10, height: 12), // another leg pt.3
      }
    };

    /// <summary>
    /// The current state, which is replaced by the result of FSM.ExecuteStep on each frame.
    /// </summary>
    public State<RunnerBot> state;

    public override void init_delayed() {
      // This shifts pos by the collision box offset before the other components are added.
      pos.Copy(pos - get<CollisionBox>().pos);

      add<Renderable>(new Renderable() {
        depth = Consts.ENEMY_DEPTH,
      });

      add<Sprite>(new Sprite() {
        spritesheets = new Sprite.Sheet[] {
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/RunnerBot/run.png", RgbColor.GREEN),
            columns = 5,
            numFrames = 10,
            width = 75,
            height = 65,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/RunnerBot/death.png", RgbColor.GREEN),
            columns = 4,
            numFrames = 4,
            width = 75,
            height = 65,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/RunnerBot/jump.png", RgbColor.GREEN),
            columns = 3,
            numFrames = 6,
            width = 75,
            height = 65,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/RunnerBot/idle.png", RgbColor.GREEN),
            columns = 4,
            numFrames = 8,
            width = 75,
            height = 65,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/RunnerBot/climb.png", RgbColor.GREEN),
            columns = 3,
            numFrames = 9,
            width = 75,
            height = 65,
          },
        },
        originPt = ORIGIN_PT,
      });

      add<Shadow>(new Shadow());
      add<Health>(new Health(MAX_HEALTH));
      add<PhysicsFlags>(
        new PhysicsFlags() {
          checkCollision = true,
          applyGravity = true,
        }
      );
      add<RenderPipeline>(
        new RenderPipeline(
          new SpriteRenderNode()
        )
      );

      add<CanHurtPlayer>(new CanHurtPlayer() { });

      add<CanBeHurt>(new CanBeHurt() {
        hurtBhv = new CommonPainBehaviors.AerialKnockback(),
        deathBhv = new CommonPainBehaviors.SimpleDeath() {
          spin = false,
          anim = "death",
          deathTrail = new MakeTrail() { color = new RgbColor(255, 0, 0), additive = true },
        },
      });

      add<HasEnergyCore>(new HasEnergyCore());

      // The initial state's enter is called directly, because no step has run yet.
      if (attributes.ContainsKey("climb")) {
        state = new ClimbIdling();
      }
      else {
        state = new JumpOnscreen();
      }
      state.enter(this);
    }

    public override void update() {
      // Hurt as well as dying pauses the state machine, so knockback is not overridden by the
      // state's speed writes.
      if (has<IsHurt>() || has<IsDying>()) { return; }
      state = FSM<RunnerBot>.ExecuteStep(state, this);
    }

    public class JumpOnscreen : State<RunnerBot> {
      public bool enabled;

      public override void enter(RunnerBot obj) {
        return;
      }

      public override State<RunnerBot> update(RunnerBot obj) {
        // The robot stays still until it is within the camera check with margin 32. The one-time
        // setup then runs and enabled is set so it never repeats.
        if (!enabled) {
          if (GameManager.Camera.onscreen(obj, 32)) {
            enabled = true;
            obj.anim.change("jump");

            // Next(0, 3) yields 0, 1 or 2, so about one spawn in three gets an upward kick of -4
            // and the rest start level.
            var leapUp = Game.RNG.Next(0, 3) == 0;
            if (leapUp) {
              obj.vel.vspeed = -4;
            }
            else {
              obj.vel.vspeed = 0;
            }

            // dir is set toward the player's side once, here. Horizontal speed is applied from the
            // next update on.
            if (obj.GetCenter().x > obj.GetPlayerCtr().x) {
              obj.dir = Direction.LEFT;
            }
            else  {
              obj.dir = Direction.RIGHT;
            }
          }
        }
        else {
          if (obj.dir == Direction.LEFT) {
            obj.vel.hspeed = -2;
          }
          else {
            obj.vel.hspeed = 2;
          }

          // Landing on a floor ends the leap, and the robot hands over to RunToOtherSide in the
          // same direction.
          if (obj.get<PhysicsFlags>().floorCollision) {
            return new RunToOtherSide();
          }
        }
        return null;
      }
    }

    public class RunToOtherSide : State<RunnerBot> {
      bool jumped;
      int framesOverPit;
      bool spawnedAlert;

      public override State<RunnerBot> update(RunnerBot obj) {
        var flags = obj.get<PhysicsFlags>();
        // Each frame on the floor resets jumped. This lets the robot jump again at the next ledge
        // it runs off.
        if (flags.floorCollision) {
          if (obj.dir == Direction.LEFT) {
            obj.vel.hspeed = -2;
          }
          else {
            obj.vel.hspeed = 2;
          }

          obj.anim.change("run");
          jumped = false;
        }
        else if (!jumped) {
          // Bot jumps over a pit
          if (obj.dir == Direction.LEFT) {
            obj.vel.hspeed = -2.5;
          }
          else {
            obj.vel.hspeed = 2.5;
          }

          // Leaving the floor triggers a jump with -4 vertical speed and 2.5 horizontal speed,
          // faster than the running speed of 2.
          obj.vel.vspeed = -4;
          obj.anim.change("jump");
          jumped = true;
        }
        else if (obj.vel.vspeed >= 0) {
          // This branch runs once the robot is airborne after its jump and no longer rising.
          if (obj.anim.curr() != "fall") {
            obj.anim.change("fall");
          }

          // spawnedAlert is set only when an icon is actually created. It limits the robot to one
          // alert per RunToOtherSide state, and only if the robot's center lies inside a
          // ConfusionZone while falling.
          if (!spawnedAlert) {
            var zones = ObjectFactory.Objs.OfType<Markers.ConfusionZone>();
            foreach (var zone in zones) {
              var ctr = obj.GetCenter();
              if (zone.rect.contains(ctr)) {
                var alert = ObjectFactory.Create<Effects.AlertIcon>();
                alert.parent = obj;
                alert.parentOffset = new Position(-8, -30);
                alert.type = Effects.AlertIcon.Type.QuestionExclamation;
                // The icon follows the robot at offset (-8, -30) and is given 180 frames before
                // expiring.
                alert.timeToExpiration = 180;
                spawnedAlert = true;
                break; // just one alert per bot
              }
            }
          }
        }

        // With no exit from this state, the robot is removed once it fails the camera check with
        // margin 128.
        if (!GameManager.Camera.onscreen(obj, 128)) {
          obj.add<DeleteFlag>();
        }

        return null;
      }
    }

    public class ClimbIdling : State<RunnerBot> {
      public Rectangle attachedRect = new Rectangle(0, 0, 0, 0);

      public override void enter(RunnerBot obj) {
        // Gravity is turned off so the robot stays attached to the surface it clings to.
        obj.get<PhysicsFlags>().applyGravity = false;
        obj.anim.change("climb");

        var rect = obj.pos + obj.collisionBox;
        foreach (var c in GameManager.GetCollideables()) {
          if (rect.intersects(c.rect)) {
            // The robot snaps vertically to the first collideable its box overlaps. If none
            // overlaps, it stays in place and attachedRect remains zero-sized.
            obj.y = c.rect.bottom - RunnerBot.ORIGIN_PT.y + 18;
            attachedRect = c.rect;
            return;
          }
        }
      }

      public override State<RunnerBot> update(RunnerBot obj) {
        // The attached rectangle is passed on so that Climbing can test the ends of the surface.
        if (GameManager.Camera.onscreen(obj, 32)) {
          return new Climbing() { attachedRect = attachedRect };
        }
        return null;
      }
    }

    public class Climbing : State<RunnerBot> {
      public bool falling;
      public Rectangle attachedRect = new Rectangle(0, 0, 0, 0);

      public override void enter(RunnerBot obj) {
        // hspeed is set once on entry and is not changed while climbing. dir keeps its field
        // default unless it was set elsewhere.
        if (obj.dir == Direction.LEFT) {
          obj.vel.hspeed = -1.5;
        }
        else {
          obj.vel.hspeed = 1.5;
        }
      }

      public override State<RunnerBot> update(RunnerBot obj) {
        if (!falling) {
          var player = obj.GetPlayerCtr();
          var center = obj.GetCenter();
          // A drop is triggered within 104 px of the player horizontally, or within 8 px of either
          // end of a non-empty attachedRect.
          var nearPlayer = Math.Abs(player.x - center.x) < 104;

          // Prevent player from obtaining green life unit by killing bot
          // while it's falling
          if (attachedRect.width > 0 && attachedRect.height > 0) {
            if (center.x < attachedRect.left + 8 || center.x > attachedRect.right - 8) {
              nearPlayer = true;
            }
          }

          if (nearPlayer) {
            obj.get<PhysicsFlags>().applyGravity = true;
            obj.anim.change("fall");
            // Gravity is restored and the robot gets a small -2 hop before falling. The falling
            // flag keeps this from repeating.
            obj.vel.vspeed = -2;
            falling = true;
          }
        }
        else if (obj.get<PhysicsFlags>().floorCollision) {
          // Once the robot lands, it carries on as a normal runner.
          return new RunToOtherSide();
        }

        return null;
      }
    }
  }
}
