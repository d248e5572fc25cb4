using System.Collections.Generic;

using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Systems {
	static class AnimationSystem {
		public static void update() {
			// Animation scripts: index 0 holds ticks per frame, then frame numbers, with negative
			// opcodes controlling flow.
			ObjectFactory.Objs.Each<Animation>((obj, animCmp) => {
				// A manual frame set this tick skips one advance, so the override is visible for
				// one update.
				if (animCmp.frameOverride) {
					animCmp.frameOverride = false;
					return;
				}

				int changeToAnimation = -1;
				int changeStartFrame = 1;

				if (animCmp.currAnim != -1) {
					List<int> anim = animCmp.animScripts[animCmp.currAnim];
					animCmp.animCounter++;
					// Example: with anim[0] = 4, each frame is shown for 4 ticks before the index
					// moves on.
					if (animCmp.animCounter == anim[0]) {
						animCmp.animIndex += 1;
						animCmp.animCounter = 0;

						switch (anim[animCmp.animIndex]) {
							case -1:
							{
								// End animation and start again at index 1
								animCmp.animIndex = 1;
								// Clearing the repeat counter to -1 lets a later -3 opcode reload
								// its count.
								animCmp.animRepeatCtr = -1;

								break;
							}
							case -2:
							{
								// return to last frame of animation
								animCmp.animIndex -= 1;
								animCmp.animRepeatCtr = -1;
								animCmp.finished = true;

								break;
							}
							case -3:
							{
								// Repeat from index 1 by amount paired with -3
								if (animCmp.animRepeatCtr == 0) {
									// If we've reached our goal...
									animCmp.animIndex += 2;
									break;
								}

								if (animCmp.animRepeatCtr == -1) {
									// If we haven't set the repeat counter yet...
									animCmp.animRepeatCtr = anim[animCmp.animIndex + 1] - 1;
								}

								animCmp.animIndex = 1;
								animCmp.animRepeatCtr--;

								break;
							}
							case -4:
							{
								// Change to animation by id paired with -4
								changeToAnimation = anim[animCmp.animIndex + 1];
								changeStartFrame = 1;

								// Stepping back keeps the shown frame valid, since the opcode is
								// not a frame; the new animation starts below.
								animCmp.animIndex -= 1;
								break;
							}
							case -5:
							{
								// Change to animation by id paired with -5, at frame paired after
								changeToAnimation = anim[animCmp.animIndex + 1];
								changeStartFrame = anim[animCmp.animIndex + 2];

								animCmp.animIndex -= 1;
								break;
							}
							case -6:
							{
								// Go back by specified index
								int backIndex = anim[animCmp.animIndex + 1];
								animCmp.animIndex -= backIndex;
								break;
							}
						}
					}

					animCmp.currFrame = anim[animCmp.animIndex];

					if (obj.has<Sprite>()) {
						obj.get<Sprite>().index = anim[animCmp.animIndex];
					}

					if (changeToAnimation != -1) {
						// Applied after the frame is written so this tick still shows the old
						// animation's last frame.
						animCmp.change(changeToAnimation);
						animCmp.animIndex = changeStartFrame;
					}
				}
			});
		}
	}
}
