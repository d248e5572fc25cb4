/*
 * Runs the game loop around one set of static state shared by the whole program: the current
 * Level, the active Camera, the save file and the draw list. initializeState builds a level and a
 * fresh camera. transitionState starts a white overlay, and update watches it until it is fully
 * opaque, then swaps levels through changeState and fades the overlay back out. Each update runs
 * pause handling, physics, per-object updates and the systems in a fixed order, then deletes
 * flagged objects and advances the screen fade. render rebuilds DrawCalls from the level and
 * objects every frame and hands the list to the Renderer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Geometry;
using static SteelAssaultCs.Engine.SaveFile;
using static SteelAssaultCs.Engine.SaveFile.DifficultyMode;
using SteelAssaultCs.Graphics.DrawCalls;
using static SteelAssaultCs.Engine.Level.Area;

namespace SteelAssaultCs.Engine
{
  class GameManager
  {

    /// <summary>
    /// Increases by one at the end of each unpaused update, after the level has updated, so paused
    /// frames are not counted.
    /// </summary>
    public static int UniversalCounter = 0;

    public static bool Paused = false;

    public static Level? Level = null;

    public static Camera? Camera = null;

    public static SaveFile SaveFile = new SaveFile();

    public static readonly DepthSortedList DrawCalls = new DepthSortedList();

    public static DifficultyMode Difficulty { get => SaveFile.difficulty; }

    enum FadeMode
    {
      FADE_NONE,
      FADE_IN,
      FADE_OUT,
      FADE_BLACKED,
    }

    private FadeMode fadeMode;

    private double fadeSpeed;

    /// <summary>
    /// Rests at 1 in FADE_NONE and at 0 in FADE_BLACKED, and updateFade moves it by 1/fadeSpeed per
    /// update while a fade runs.
    /// </summary>
    public double fadeAlpha;

    public void init()
    {
      initializeState(false, START_LEVEL);
      Renderer.Init();
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
    }

    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      Trace.WriteLine("unhandled exception");
      Trace.WriteLine(e.ExceptionObject.ToString());
      Trace.Flush();
    }

    public const Level.Area START_LEVEL = TRIBUTE_LOGO;

    /// <summary>
    /// Disposes the current level before building the new one, so Level never refers to a disposed
    /// instance once this returns.
    /// </summary>
    public void initializeState(bool fade, Level.Area lvl = TRIBUTE_LOGO)
    {
      Level?.Dispose();
      Level = new Level(lvl);
      // Old cameras are only flagged for deletion here, and the Camera created below replaces the
      // static reference at once.
      foreach (var cam in ObjectFactory.Objs.OfType<Camera>())
      {
        cam.add(new Markers.DeleteFlag());
      }
      Camera = ObjectFactory.Create<Camera>();
      // Bounds are set and the area stack and shake offset are cleared before the snap, so the
      // camera starts the new level at its target with nothing carried over from the old one.
      Camera.setBoundsToLevel();
      Camera.boundingAreaStack.Clear();
      Camera.screenshakeOffset.Copy(Geometry.Position.ZERO);
      Camera.update();
      Camera.snapToTarget();
      AudioManager.PlayMusic(Level.LEVEL_DATA[lvl].song, AudioManager.MusicMode.NONE, false);
      

      if (fade)
      {
        // With speed 30, fadeAlpha rises from 0 by 1/30 per update and reaches 1 after 30 updates.
        this.fadeIn(30);
      }
    }

    private Objects.Effects.WhiteOverlay? transitionFlash;

    private Level.Area nextState;

    /// <summary>
    /// Only starts the overlay and stores the target; the level is swapped later, inside update,
    /// once the overlay's alpha reaches 1.
    /// </summary>
    public void transitionState(Level.Area nextState, int fadeTime = 60, bool fadeMusic = true)
    {
      transitionFlash = ObjectFactory.Create<WhiteOverlay>();
      transitionFlash.timeToLive = -1;
      transitionFlash.mode = WhiteOverlay.Mode.FADE_IN;
      transitionFlash.fadeTime = fadeTime;
      this.nextState = nextState;
      if (fadeMusic)
      {
        AudioManager.FadeOutMusic(MusicID.None);
      }
    }

    /// <summary>
    /// Flagging every object also flags transitionFlash, which update clears again right after this
    /// call during a transition.
    /// </summary>
    public void changeState(Level.Area nextState)
    {
      // delete everything
      foreach (var obj in ObjectFactory.Objs)
      {
        obj.add(new Markers.DeleteFlag());
      }

      this.initializeState(false, nextState);
    }

    public bool transitioning()
    {
      // True from transitionState until an update finds the overlay flagged for deletion and drops
      // the reference.
      return transitionFlash != null;
    }

    public void update()
    {
      // Emptied every frame so that the first GetCollideables call in the frame rebuilds it from
      // current positions and solidity.
      CollideableCache.Clear();
      PauseSystem.update();
      if (!Paused)
      {
        PhysicsSystem.update();
        // The camera is updated here, ahead of the other objects, and the loop below skips it so
        // it is never updated twice.
        Camera.update();
      }

      // Iterates a copy, because updates that create or delete objects would otherwise change the
      // list being enumerated.
      var clone = ObjectFactory.Objs.Clone();
      foreach (var obj in clone)
      {
        if (obj is Camera)
        {
          continue;
        }
        // if the game isn't paused, or the object has the functionsWhileGamePaused marker, call update
        if (!Paused || obj.has<Markers.FunctionsWhileGamePaused>())
        {
          if (!obj.ranDelayedInitMethod)
          {
            // Runs once per object, immediately before its first update, whether that first update
            // happens paused or unpaused.
            obj.init_delayed();
            obj.ranDelayedInitMethod = true;
          }
          obj.update();

        }
      }

      if (!Paused)
      {

        if (transitionFlash != null)
        {
          if (transitionFlash.has<Markers.DeleteFlag>())
          {
            transitionFlash = null;
          }
          else if (transitionFlash.mode == Objects.Effects.WhiteOverlay.Mode.FADE_IN && transitionFlash.alpha >= 1)
          {
            changeState(nextState);
            // changeState flagged the overlay along with everything else, so the flag is removed
            // to keep it alive for its 90-update fade-out.
            transitionFlash.remove<Markers.DeleteFlag>();
            transitionFlash.fadeOut(90);
          }
        }

        CancelSystem.update();
        DamageSystem.update();
        FlashSystem.update();
        FacingSystem.update();
        TargetSystem.update();
        TrailSystem.update();
        WaterSystem.update();
        LightningSystem.update();
        ThreeDSystem.update();
        AnimationSystem.update();
        JourneyIntoDarkSystem.update();
        ShadowSystem.update();

        var player = ObjectUtil.GetPlayer();
        if (player != null)
        {
          // Moves each object's planeAMult by 0.1 per update toward 0 when it has PlaneBMarker and
          // toward 1 otherwise, clamped to that range, so a full swap takes 10 updates, for
          // example 1.0 to 0.0.
          ObjectFactory.Objs.Each<Markers.AppliesPlaneColors>((obj, p) =>
          {
            if (obj.has<Markers.PlaneBMarker>())
            {
              p.planeAMult -= 0.1;
              if (p.planeAMult < 0)
              {
                p.planeAMult = 0;
              }
            }
            else
            {
              p.planeAMult += 0.1;
              if (p.planeAMult > 1)
              {
                p.planeAMult = 1;
              }
            }
          });
        }


      }

      // Deletion runs even while paused, so objects that are flagged while the game is paused are
      // still handled.
      DeleteSystem.update();


      if (!Paused)
      {
        Level?.update();
        GameManager.UniversalCounter++;
      }

      AudioManager.Update();
      updateFade();
    }

    private static readonly List<Collideable> CollideableCache = new ();
    /// <summary>
    /// Built lazily once per frame: level solidity first, then one collideable for each object
    /// whose Solid component is active; callers share this one list instance.
    /// </summary>
    public static List<Collideable> GetCollideables()
    {
      // An empty cache means a rebuild, so a frame with no solids rebuilds on every call and still
      // returns an empty list.
      if (CollideableCache.Count == 0)
      {
        if (Level != null)
        {
          CollideableCache.AddRange(Level.solidity);
        }
        ObjectFactory.Objs.Each<Components.Solid>((obj, solidity) =>
        {
          if (!solidity.active)
          {
            return;
          }
          var collideable = ObjectUtil.GetCollideable(obj);
          CollideableCache.Add(collideable);
        });
      }
      return CollideableCache;
    }

    /// <summary>
    /// Draw calls are added in a fixed order: level foreground, objects, then the lightning, shadow
    /// and reflection passes, then the level background, before Renderer executes them.
    /// </summary>
    public void render(double alpha)
    {
      DrawCalls.Clear();

      if (Level != null)
      {
        Level.renderFg(DrawCalls, Camera.view);
      }

      // render existing objects
      foreach (var obj in ObjectFactory.Objs)
      {
        obj.render(DrawCalls);
      }

      // process lightning
      foreach (var drawCall in DrawCalls)
      {
        SteelAssaultCs.Engine.Systems.LightningSystem.processObjectCall(drawCall);
      }

      ShadowSystem.render(DrawCalls);

      ReflectionSystem.render(DrawCalls);

      if (Level != null)
      {
        Level.renderBg(DrawCalls, Camera.view);
      }

      Renderer.Execute(DrawCalls);
    }


    public void fadeIn(double speed = 30)
    {
      this.fadeMode = FadeMode.FADE_IN;
      this.fadeAlpha = 0;
      this.fadeSpeed = speed;
    }

    public void fadeOut(double speed = 30)
    {
      this.fadeMode = FadeMode.FADE_OUT;
      this.fadeAlpha = 1;
      this.fadeSpeed = speed;
    }

    /// <summary>
    /// Leaves fadeSpeed unchanged, and updateFade keeps fadeAlpha at 0 until fadeIn or fadeOut is
    /// called.
    /// </summary>
    public void blackOut()
    {
      this.fadeMode = FadeMode.FADE_BLACKED;
      this.fadeAlpha = 0;
    }

    /// <summary>
    /// Called once at the end of each update, paused or not, so fades keep running during pause.
    /// </summary>
    private void updateFade()
    {
      if (this.fadeMode == FadeMode.FADE_OUT)
      {
        // With speed 30 the fade-out takes 30 updates. A speed of 0 makes the step infinite, so
        // the fade ends on the first update.
        this.fadeAlpha -= 1 / this.fadeSpeed;
        if (this.fadeAlpha <= 0.0)
        {
          this.fadeMode = FadeMode.FADE_BLACKED;
          this.fadeAlpha = 0;
        }
      }
      else if (this.fadeMode == FadeMode.FADE_IN)
      {
        this.fadeAlpha += 1 / this.fadeSpeed;
        if (this.fadeAlpha >= 1.0)
        {
          this.fadeMode = FadeMode.FADE_NONE;
          this.fadeAlpha = 1;
        }
      }
      else if (this.fadeMode == FadeMode.FADE_NONE)
      {
        // FADE_NONE keeps fadeAlpha at 1 even if something set it directly.
        this.fadeAlpha = 1;
      }
    }
  }
}
