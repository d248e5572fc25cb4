/*
 * Drives a pistol-armed soldier enemy with a small state machine that is picked once in
 * init_delayed and then stepped once per frame by update. On level ground it cycles Idle, then
 * AimAndFire, then Walking, then back to Idle, firing horizontal bullets at the player. When
 * spawned with the "fireUp" attribute it instead cycles UpIdle and UpWalk, firing straight up and
 * pacing within 48 px of baseX. The states share the soldier's anim, dir, vel and baseX fields,
 * and each state keeps its own frame counter.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Utility;
using System;

namespace SteelAssaultCs.Engine.Objects.Enemies {
  internal class PistolSoldier : GameObject {
    [Component]
    public readonly CollisionBox collisionBox = new CollisionBox(37, 11, 20, 37);
    private const int MAX_HEALTH = 1;
    /// <summary>
    /// Serves as the sprite origin and is subtracted from pos at the end of init_delayed. It is
    /// also the axis that flipX mirrors the gun offsets around when the soldier faces right.
    /// </summary>
    public static readonly Position ORIGIN_PT = new Position(46, 25);

    // State machine/animation state
    [Component] public readonly Animation       anim = new Animation("Animations/pistolSoldier.json");
    [Component] public Direction                dir = Direction.LEFT;
    [Component] public Velocity                 vel = new Velocity();
    [Component] public GameShader               shader;

    // 'Fire up' state related
    // the center x this enemy was spawned with
    // offsets are relative to this value
    public double baseX;
    /// <summary>
    /// Holds the current state. The value returned by FSM.ExecuteStep replaces it each frame.
    /// </summary>
    private State<PistolSoldier> state;

    public override void init_delayed() {
      add<Renderable>(new Renderable() {
        depth = Consts.ENEMY_DEPTH,
      });

      add<Sprite>(new Sprite() {
        spritesheets = new Sprite.Sheet[] {
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/idle.png", RgbColor.GREEN),
            columns = 4,
            numFrames = 12,
            width = 80,
            height = 64,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/attack.png", RgbColor.GREEN),
            columns = 6,
            numFrames = 18,
            width = 80,
            height = 64,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/walk.png", RgbColor.GREEN),
            columns = 4,
            numFrames = 8,
            width = 80,
            height = 64,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/death.png", RgbColor.GREEN),
            columns = 6,
            numFrames = 17,
            width = 64,
            height = 64,
            renderOffset = new Position(16, 0)
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/up_idle.png", RgbColor.GREEN),
            columns = 4,
            numFrames = 8,
            width = 80,
            height = 64,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/up_walk.png", RgbColor.GREEN),
            columns = 4,
            numFrames = 8,
            width = 80,
            height = 64,
          },
          new Sprite.Sheet {
            path = ImageManager.GetImage("Media/Sprites/PistolSoldier/up_fire.png", RgbColor.GREEN),
            columns = 3,
            numFrames = 9,
            width = 80,
            height = 64,
            renderOffset = new Position(0, -15)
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

      add<CanHurtPlayer>(new CanHurtPlayer());

      add<CanBeHurt>(new CanBeHurt() {
        hurtBhv = new CommonPainBehaviors.AerialKnockback(),
        deathBhv = new RunningSoldier.RunningSoldierDeath() { pistolSoldier = true },
      });

      add<HasEnergyCore>(new HasEnergyCore());

      // With "fireUp" alone the soldier starts in UpIdle, and with both "fireUp" and "offset" it
      // starts in UpWalk; otherwise it starts in Idle.
      State<PistolSoldier> initState = new Idle();
      if (attributes.ContainsKey("fireUp")) {
        initState = new UpIdle();
        if (attributes.ContainsKey("offset")) {
          initState = new UpWalk();
        }
        // Recorded before pos is shifted by ORIGIN_PT, so this is the spawn center that UpWalk
        // measures its 48 px pacing range against.
        baseX = this.GetCenter().x;
      }

      state = initState;
      // The initial state is entered directly here, before any update runs.
      this.state.enter(this);

      // This runs after enter, so it overrides the LEFT that UpIdle and UpWalk set in their enter
      // methods.
      if (this.GetCenter().x > this.GetPlayerCtr().x) {
        dir = Direction.LEFT;
      }
      else {
        dir = Direction.RIGHT;
      }

      pos.Copy(pos - ORIGIN_PT);
    }

    public override void update() {
      // While dying, the state machine is frozen and no further shots or moves happen.
      if (has<IsDying>()) { return; }
      state = FSM<PistolSoldier>.ExecuteStep(state, this);
    }

    public class Idle : State<PistolSoldier> {
      public int ctr;

      public override void enter(PistolSoldier obj) {
        obj.anim.change("idle");
        obj.vel.hspeed = 0;
      }

      public override State<PistolSoldier> update(PistolSoldier obj) {
        ++ctr;
        // ctr is public so that Walking can construct an Idle with a preset counter. With ctr at
        // 0, AimAndFire follows on the tenth update.
        if (ctr >= 10) { return new AimAndFire(); }
        return null;
      }
    }

    public class AimAndFire : State<PistolSoldier> {
      int ctr;
      int mode;

      public override void enter(PistolSoldier obj) {
        obj.anim.change("crouch");
        obj.dir = obj.FacePlayerDirection();
      }

      public override State<PistolSoldier> update(PistolSoldier obj) {
        ++ctr;
        // Mode 0 waits, crouched, until the camera check passes. Mode 1 resets ctr at that moment
        // so that shot timing counts from first visibility.
        if (mode == 0) {
          if (GameManager.Camera.onscreen(obj, -16)) {
            ctr = 0;
            mode = 1;
          }
        }
        else if (mode == 1) {
          // Four shots 15 frames apart, at frames 30, 45, 60 and 75 after becoming visible.
          // Because the checks use equality, each shot fires exactly once.
          if (ctr == 30) {
            shootBullet(obj);
          }
          else if (ctr == 45) {
            shootBullet(obj);
          }
          else if (ctr == 60) {
            shootBullet(obj);
          }
          else if (ctr == 75) {
            shootBullet(obj);
          }

          if (ctr == 100) {
            obj.anim.change("uncrouch");
          }

          // The switch to Walking waits on the animation itself reporting "idle" after the
          // uncrouch at frame 100, rather than on a fixed frame count.
          if (obj.anim.curr() == "idle") {
            return new Walking();
          }
        }
        return null;
      }

      public void shootBullet(PistolSoldier obj) {
        // The bullet's direction stays 0 and the sign of its magnitude picks the side, so a
        // left-facing soldier gets magnitude -2.
        var flip = (obj.dir == Direction.LEFT) ? -1 : 1;
        Position gunPos = new Position(22, 24);
        if (obj.dir == Direction.RIGHT) {
          // gunPos (22, 24) is the muzzle in left-facing sprite coordinates and is mirrored about
          // ORIGIN_PT for a right-facing soldier.
          gunPos = gunPos.flipX(PistolSoldier.ORIGIN_PT);
        }

        var bullet = ObjectFactory.Create<BasicEnemyBullet>(obj.pos + gunPos);
        bullet.vel.magnitude = 2 * flip;
        bullet.vel.direction = 0;

        HitSpak.Create(obj.pos + gunPos + new Position(-6, 6), "weak");
        obj.anim.change("fire");
        // The frame index and counter are set after the change so each of the four shots plays the
        // fire frames from the same point.
        obj.anim.animIndex = 1;
        obj.anim.animCounter = 0;

        // The shot sound plays only when the camera check on the soldier passes with margin 16,
        // while the bullet is created either way.
        if (GameManager.Camera.onscreen(obj, 16)) {
          AudioManager.PlaySound(SoundID.SmlEnemyFire, static_sound: true);
        }
      }
    }

    public class Walking : State<PistolSoldier> {
      int ctr;
      bool reverse;

      public override void enter(PistolSoldier obj) {
        obj.anim.change("walk");
        obj.dir = obj.FacePlayerDirection();

        var d = obj.DistanceToPlayer();
        // reverse is fixed once on entry: it is set when the soldier already stands at a drop or
        // is more than 150 px from the player.
        if (AtEdge(obj) || d > 150) {
          reverse = true;
        }
      }

      public override State<PistolSoldier> update(PistolSoldier obj) {
        // The soldier moves opposite to the way it faces, so it backs away from the player it just
        // turned to face. For example, facing LEFT gives hspeed 1.
        if (obj.dir == Direction.LEFT) {
          obj.vel.hspeed = 1;
        }
        else {
          obj.vel.hspeed = -1;
        }

        if (reverse) {
          // When reverse is set, the speed turns toward the player at half rate, so 1 becomes
          // -0.5.
          obj.vel.hspeed *= -0.5;
        }

        ++ctr;
        // The walk lasts at most 60 frames, or stops earlier at a ledge. In both cases it hands
        // back to Idle with a fresh counter.
        if (ctr == 60 || AtEdge(obj)) {
          return new Idle() { ctr = 0 };
        }

        return null;
      }

      public static bool AtEdge(PistolSoldier obj) {
        // The leading bottom corner is chosen by the sign of hspeed. An hspeed of 0 uses
        // bottomLeft.
        var dirOffset = (obj.vel.hspeed > 0) ? obj.collisionBox.bottomRight : obj.collisionBox.bottomLeft;
        var rayOrigin = obj.pos + dirOffset;
        var ray = new Ray(rayOrigin, MathUtil.DegToRad(90));
        var hitPos = Raycast.execute(ray, GameManager.GetCollideables())?.pos;

        // A ledge counts when the ray hits nothing, or hits more than collisionBox.height + 32
        // below obj.y. With this box's height of 37, that threshold is 69 px.
        var atBottomEdge = (hitPos == null) || (hitPos.y - obj.y) > (obj.collisionBox.height + 32);
        return atBottomEdge;
      }
    }

    public class UpIdle : State<PistolSoldier> {
      public int ctr;

      public override void enter(PistolSoldier obj) {
        obj.anim.change("up_idle");
        obj.vel.hspeed = 0;
        obj.dir = Direction.LEFT;
      }

      public override State<PistolSoldier> update(PistolSoldier obj) {
        ++ctr;

        // Three upward shots at frames 15, 30 and 45, then UpWalk at frame 60.
        if (ctr == 15) {
          fireBullet(obj);
        }
        else if (ctr == 30) {
          fireBullet(obj);
        }
        else if (ctr == 45) {
          fireBullet(obj);
        }
        else if (ctr == 60) {
          return new UpWalk();
        }

        return null;
      }

      private void fireBullet(PistolSoldier obj) {
        obj.anim.change("up_fire");
        obj.anim.animIndex = 1;
        obj.anim.animCounter = 0;

        Position gunPos = new Position(43, 4);
        if (obj.dir == Direction.RIGHT) {
          gunPos = gunPos.flipX(PistolSoldier.ORIGIN_PT);
        }

        var bullet = ObjectFactory.Create<BasicEnemyBullet>(obj.pos + gunPos);
        // A magnitude of 2 with direction 270 sends the bullet along the 270° heading. The shot
        // never depends on dir, while the muzzle offset does.
        bullet.vel.magnitude = 2;
        bullet.vel.direction = 270;
        bullet.dir = Direction.RIGHT;
        HitSpak.Create(obj.pos + gunPos + new Position(2, 0), "weak");

        if (GameManager.Camera.onscreen(obj, 16)) {
          AudioManager.PlaySound(SoundID.SmlEnemyFire, static_sound: true);
        }
      }
    }

    public class UpWalk : State<PistolSoldier> {
      public int ctr;
      public Direction walkDir = Direction.LEFT;

      public override void enter(PistolSoldier obj) {
        obj.anim.change("up_walk");
        // walkDir steers the movement toward the player, while dir is kept LEFT for the sprite.
        walkDir = obj.FacePlayerDirection();
        obj.dir = Direction.LEFT;
      }

      public override State<PistolSoldier> update(PistolSoldier obj) {
        if (walkDir == Direction.LEFT) {
          obj.vel.hspeed = -1;
        }
        else {
          obj.vel.hspeed = 1;
        }

        var center = obj.GetCenter();
        // The test adds hspeed, so it checks next frame's position. With baseX 200, a center of
        // 248 and hspeed 1, the distance is 49, so walkDir flips, and the new direction takes
        // effect on the next update.
        if (Math.Abs(center.x - obj.baseX + obj.vel.hspeed) > 48) {
          walkDir = walkDir.Reverse();
        }

        if (Walking.AtEdge(obj)) {
          walkDir = walkDir.Reverse();
        }

        var player = obj.GetPlayerCtr();
        var nearPlayer = Math.Abs(center.x - player.x) < 48;

        ++ctr;
        // UpWalk ends after 120 frames, or sooner once more than 30 frames have passed while the
        // soldier is within 48 px of the player horizontally.
        if (ctr == 120 || (ctr > 30 & nearPlayer)) { return new UpIdle(); }

        return null;
      }
    }
  }

}
