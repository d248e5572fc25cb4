using System.Collections.Generic;


using SteelAssaultCs.Geometry;

using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine {
	/// <summary>
	/// A state in a finite state machine over an object of type T; FSM drives the enter, update and
	/// exit calls.
	/// </summary>
	class State<T> {
		/*
		 * This method will be called when the FSM enters this state.
		 */
		public virtual void enter(T obj) { }

		/*
		 * This method will be called when the FSM exits this state.
		 * This method will be called if the state is the same state that the FSM is already in.
		 */
		public virtual void exit(T obj) { }

		/* Update this state. Return null for no change in state, or the next state to change to. */
		public virtual State<T> update(T obj) {
			return null;
		}
	}
	// This is a simple state that implements counting up to a target value
	// When it reaches the target, it will call onCounterHit()
	class CounterState<T> : State<T> {
		public int counter = 0;

		/// <summary>
		/// With the default target of -1, the counter never matches, so onCounterHit never fires
		/// unless a subclass overrides target.
		/// </summary>
		public virtual int target => -1;

		public override State<T> update(T obj) {
			++counter;
			// Equality is checked, not >=, so the hit fires only once and the counter keeps rising
			// afterwards.
			if (counter == target) {
				return onCounterHit(obj);
			}
			else {
				return null;
			}
		}

		public virtual State<T> onCounterHit(T obj) {
			return null;
		}
	}

	class DrawState<T> : State<T> {
		public virtual void draw(ICollection<DrawCall> ret, T obj, Position renderOffset) { }

		public virtual void draw(ICollection<DrawCall> ret, T obj) {
			this.draw(ret, obj, Position.ZERO);
		}
	}

	class FSM<T> {
		/// <summary>
		/// Returns the current state, or the new one after calling exit on the old and enter on the
		/// new; a null state stays null.
		/// </summary>
		public static State<T> ExecuteStep(State<T> state, T obj) {
			if (state == null) {
				return null;
			}
			else {
				State<T> nextState = state.update(obj);
				if (nextState != null) {
					state.exit(obj);
					state = nextState;
					state.enter(obj);
					return state;
				}
				else {
					return state;
				}
			}
		}

		public static State<T> Switch<U>(State<T> state, T obj) where U : State<T>, new() {
			if (state != null) {
				state.exit(obj);
			}
			state = new U();
			state.enter(obj);
			return state;
		}

		/// <summary>
		/// Either state may be null; a null newState leaves the machine with no state.
		/// </summary>
		public static State<T> Switch(State<T> oldState, State<T> newState, T obj) {
			if (oldState != null) {
				oldState.exit(obj);
			}
			if (newState != null) {
				newState.enter(obj);
			}
			return newState;
		}
	}
}
