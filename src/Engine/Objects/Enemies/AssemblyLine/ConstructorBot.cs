/*
 * Drives an enemy that gathers two settled parts of opposite head kind, fuses them into a full
 * assembly bot and carries it around the view. A state machine advances one step per update
 * through these states: descend, pick up any part, rise, fetch a matching part, construct, rise
 * again, and carry. When the carried bot is flagged for deletion, the cycle restarts at picking
 * up. The states pass work along through the attachedPart, otherPart and attachedBot fields, so
 * Construct relies on the navigation exit hooks having set both parts. NavigateToPart is a
 * reusable step that is configured with hooks and follow-up states.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.AssemblyLine
{
	class ConstructorBot : ConstructorBotBase
	{
		/// <summary>
		/// Current state, replaced by whatever ExecuteStep returns on each update.
		/// </summary>
		State<ConstructorBot> state;

		public AssemblyBotPart attachedPart = null;
		public AssemblyBotPart otherPart = null;
		public AssemblyBotFull attachedBot = null;

		public override void init()
		{
			base.init();

			state = new DescendFromTop();
			state.enter(this);
		}

		public override void update()
		{
			// A dying bot freezes its state machine but still keeps the near sprite matched to the
			// far one below.
			if(!has<IsDying>())
				state = FSM<ConstructorBot>.ExecuteStep(state, this);

			nearSprite.index = farSprite.index;
			nearSprite.flipX = farSprite.flipX;
			nearSprite.flipY = farSprite.flipY;
		}

		//specify null for any part
		public AssemblyBotPart choosePart(bool? head)
		{
			AssemblyBotPart closestPart = null;
			Position botCtr = ObjectUtil.GetCenter(this);

			// Starting best distance, so a part at 1e6 or farther is never picked; null is
			// returned when no settled part qualifies.
			double closestDist = 1e6;

			List<AssemblyBotPart> parts = ObjectFactory.Objs.OfType<AssemblyBotPart>();

			foreach(AssemblyBotPart part in parts)
			{
				if(part.settledInPlace())
				{
					// A null filter accepts both kinds; otherwise the part's head flag must equal
					// the filter.
					if(head == null || head.Equals(part.head))
					{
						Position partCtr = ObjectUtil.GetCenter(part);
						double dist = botCtr.distanceTo(partCtr);

						if(dist < closestDist)
						{
							closestDist = dist;
							closestPart = part;
						}
					}
				}
			}

			return closestPart;
		}

		#region STATES

		public class DescendFromTop : State<ConstructorBot>
		{
			public override void enter(ConstructorBot obj)
			{
				// Starts at 6 and loses 0.1 per update, so after about 60 updates the speed
				// crosses zero and the bot moves on to picking up a part.
				obj.vel.vspeed = 6;
				obj.anim.change("idle");

				// Faces toward the player; this direction is kept and later decides which side the
				// carrying position is on.
				if(ObjectUtil.GetCenter(obj).x > ObjectUtil.GetPlayerCtr().x)
					obj.dir = Direction.LEFT;
				else
					obj.dir = Direction.RIGHT;
			}

			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				obj.vel.vspeed -= 0.1;

				if(obj.vel.vspeed < 0)
				{
					obj.vel.vspeed = 0;
					return new PickUpPart();
				}

				return null;
			}
		}

		public class PickUpPart : State<ConstructorBot>
		{
			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				AssemblyBotPart currPart = obj.choosePart(null);

				// With no settled part available, the bot drifts at -0.4 and retries on the next
				// update.
				if(currPart == null)
				{
					obj.vel.vspeed = -0.4;
					return null;
				}

				// Chain: reach the part, rise, then fetch the opposite kind; if the part is lost,
				// a fresh PickUpPart restarts the search.
				return new NavigateToPart()
				{
					currPart = currPart,
					failureState = new PickUpPart(),
					nextState = new RiseFromWater() { nextState = new NavigateToMatchingPart() },
					updateCode = (o, s) =>
					{
						Position clawPos = o.pos + o.getClawOffset();
						Position partCtr = ObjectUtil.GetCenter(s.currPart);

						// Plays the pick-up animation once the claw is within 100 of the part,
						// without restarting it every frame.
						if(clawPos.distanceTo(partCtr) < 100 && o.anim.curr() != "pick_up")
							o.anim.change("pick_up");
					},
					exitCode = (o, s) =>
					{
						currPart.attachTo(o);
						o.attachedPart = currPart;
					},
				};
			}

			
		}

		public class RiseFromWater : State<ConstructorBot>
		{
			int sinCtr = 0;

			public State<ConstructorBot> nextState = null;

			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				// sinCtr runs from 0 to 61, and 62/20 is about π, so the hover term dips from 0 to
				// -2 and back near 0 over one rise; at 62 the next state takes over without
				// resetting velocity.
				double hoverVal = Math.Sin((double)sinCtr / 20) * -2;

				if(sinCtr >= 62)
				{
					hoverVal = 0;
					return nextState;
				}

				obj.vel.vspeed = -0.4 + hoverVal;
				sinCtr++;

				return null;
			}
		}

		public class NavigateToMatchingPart : State<ConstructorBot>
		{
			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				// Looks for the opposite head kind, so attachedPart must already have been set by
				// the previous pick-up.
				AssemblyBotPart otherPart = obj.choosePart(!obj.attachedPart.head);

				if(otherPart == null)
				{
					obj.vel.vspeed = -0.4;
					return null;
				}

				return new NavigateToPart()
				{
					currPart = otherPart,
					failureState = new NavigateToMatchingPart(),
					nextState = new Construct(),
					exitCode = (o, s) =>
					{
						otherPart.attachTo(o);
						o.otherPart = otherPart;
					},
				};
			}
		}

		public class Construct : State<ConstructorBot>
		{
			int delayCtr = 0;

			public override void enter(ConstructorBot obj)
			{
				// The two parts start their throw cycle with opposite flags.
				obj.attachedPart.startThrowCycle(false);
				obj.otherPart.startThrowCycle(true);
				obj.anim.change("construct");
			}

			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				obj.vel.vspeed = -0.4;
				delayCtr++;

				// After 120 updates both parts are deleted and replaced by one AssemblyBotFull
				// that points back to this bot.
				if(delayCtr == 120)
				{
					obj.attachedPart.add<DeleteFlag>();
					obj.otherPart.add<DeleteFlag>();

					obj.attachedPart = null;
					obj.otherPart = null;

					obj.attachedBot = ObjectFactory.Create<AssemblyBotFull>();
					obj.attachedBot.parentBot = obj;
					obj.anim.change("idle_holding");

					return new RiseFromWater() { nextState = new CarryBotAround() };
				}
				else
				{
					// Dust appears on every even update, giving 59 puffs before the swap,
					// scattered -8 to 7 around the claw because Next's upper bound is exclusive.
					if(delayCtr % 2 == 0)
					{
						Position clawPos = obj.pos + obj.getClawOffset();
						Position dustPos = clawPos + new Position(Game.RNG.Next(-8, 8), Game.RNG.Next(-8, 8));
						ObjectFactory.Create<DustEffect>(dustPos);
					}
				}

				return null;
			}
		}

		public class CarryBotAround : State<ConstructorBot>
		{
			int sinCtr = 0;
			double velMagnitude = 2;
			bool alertCreated = false;

			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				Position objCtr = ObjectUtil.GetCenter(obj);

				// The hover target is tied to the camera view: x is 272 when facing left and 48
				// otherwise, y is 128, plus a wobble of ±30 and ±60 whose vertical cycle is half
				// as fast.
				double xOff = (obj.dir == Direction.LEFT) ? 272 : 48;
				double yOff = 128;

				Position sinOff = new Position(Math.Cos((double)sinCtr / 15) * 30, Math.Cos((double)sinCtr / 30) * 60);

				sinCtr++;

				Position destPos = GameManager.Camera.view.pos + new Position(xOff, yOff) + sinOff;
				Velocity destVel = new Velocity((destPos - objCtr).normalized() * velMagnitude);

				obj.vel.Copy(destVel);

				// Within 2 of the target the bot stops rather than overshooting back and forth.
				if(objCtr.distanceTo(destPos) < 2)
					obj.vel.Copy(Velocity.ZERO);

				// Once the carried bot is flagged for deletion, one alert is shown and the bot
				// slows down: 2 × 0.975^n drops below 0.3 after 75 updates, and then a new part is
				// fetched.
				if(obj.attachedBot.has<DeleteFlag>())
				{
					obj.anim.change("idle");

					if(!alertCreated)
					{
						AlertIcon alert = ObjectFactory.Create<AlertIcon>();
						alert.parent = obj;
						alert.parentOffset = new Position(-8, -48);
						alert.type = AlertIcon.Type.QuestionExclamation;
						alertCreated = true;
					}

					velMagnitude *= 0.975;

					if(velMagnitude < 0.3)
						return new PickUpPart();
				}

				return null;
			}
		}

		public class NavigateToPart : State<ConstructorBot>
		{
			public State<ConstructorBot> failureState = null;
			public State<ConstructorBot> nextState = null;

			public AssemblyBotPart currPart = null;

			public Action<ConstructorBot, NavigateToPart> exitCode = (a, b) => { };
			public Action<ConstructorBot, NavigateToPart> enterCode = (a, b) => { };
			public Action<ConstructorBot, NavigateToPart> updateCode = (a, b) => { };

			public override void enter(ConstructorBot obj)
			{
				obj.vel.Copy(Velocity.ZERO);
				enterCode(obj, this);
			}

			public override State<ConstructorBot> update(ConstructorBot obj)
			{
				// Fails over if the target is gone or was flagged for deletion during the trip.
				if(currPart == null || (currPart != null && currPart.has<DeleteFlag>()))
					return failureState;

				Position clawPos = obj.pos + obj.getClawOffset();
				Position partCtr = ObjectUtil.GetCenter(currPart);

				obj.vel.magnitude = 2;
				obj.vel.direction = clawPos.angleTo(partCtr);

				// Arrival means within 2 of the part centre; updateCode is skipped on that update.
				if(clawPos.distanceTo(partCtr) < 2)
					return nextState;

				updateCode(obj, this);
				return null;
			}

			public override void exit(ConstructorBot obj)
			{
				// Stops the bot before exitCode attaches the part.
				obj.vel.Copy(Velocity.ZERO);
				exitCode(obj, this);
			}
		}

		#endregion
	}
}
