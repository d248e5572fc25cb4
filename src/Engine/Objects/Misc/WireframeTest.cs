/*
 * Animates a layered wireframe-style scene around a slowly rising figure sprite. Each frame,
 * update advances a counter that moves the figure up and drives two eased amounts, lineAmt and
 * closeAmt. The draw method, registered through a custom render node in init, turns that state
 * into textured and line draw calls. lineAmt pulls four yellow guide lines toward a focus point.
 * closeAmt grows a close-up texture there and splits the figure sprite into an upper piece and a
 * lower piece around it.
 */
using System.Collections.Generic;

using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects.Misc {
	class WireframeTest : GameObject {
		public enum Mode {
			ZIP,
			HAND,
			THRUSTER
		}
		/// <summary>
		/// Close-up texture for each mode; draw looks it up with the constant mode.
		/// </summary>
		public readonly Dictionary<Mode, string> CLOSEUP_TEXS = new Dictionary<Mode, string> {
			{Mode.ZIP, "Scenes/WireframeTest/zip_closeup.png"},
			{Mode.HAND, "Scenes/WireframeTest/hand_closeup.png"},
			{Mode.THRUSTER, "Scenes/WireframeTest/thrust_closeup.png"}
		};
		/// <summary>
		/// Being const, this makes draw always use the ZIP close-up.
		/// </summary>
		public const Mode mode = Mode.ZIP;

		/// <summary>
		/// Screen y of the figure's top edge; init resets it to 32 and update lowers it by one
		/// every 8 frames.
		/// </summary>
		public int taroY = 32;

		/// <summary>
		/// Offset from the figure's top to the focus point; its y is also the texture row where the
		/// figure sprite is split.
		/// </summary>
		public Position POINT_OFFSET;
		public double lineAmt;
		public double closeAmt;

		/// <summary>
		/// Frame counter that drives every timed change in update.
		/// </summary>
		int ctr;

		public override void init() {
			add(new Engine.Components.Renderable() {
				depth = 50
			});
			add(new RenderPipeline(
			) {
				new Engine.RenderNodes.CustomRenderNode(draw)
			}
			);
			taroY = 32;
			POINT_OFFSET = new Geometry.Position(96, 52);
		}

		public override void update() {
			ctr++;
			// Example: after 96 updates there have been 12 decrements, so taroY is 20.
			if (ctr % 8 == 0)
				taroY--;
			// Progress is (ctr - 90) / 20, so ctr 100 gives lineAmt at the eased midpoint between
			// 0 and 1.
			if (ctr > 90 && ctr < 120)
				lineAmt = EasingUtil.Ease<EasingUtil.SineOut>(0f, 1f, (ctr - 90) / 20.0);
			else if (ctr >= 120) {
				// From frame 120 the lines ease back out over 20 frames while the close-up grows
				// over 30.
				lineAmt = EasingUtil.Ease<EasingUtil.SineIn>(1f, 0f, (ctr - 120) / 20.0);
				closeAmt = EasingUtil.Ease<EasingUtil.SineIn>(0f, 1f, (ctr - 120) / 30.0);
			}
		}

		public void draw(ICollection<DrawCall> ret) {
			string taro = "Scenes/WireframeTest/taro_front.png";
			
			RgbColor taroFillColor = new RgbColor(0, 0, 32);
			RgbColor redLines = new RgbColor(0, 0, 96);
			RgbColor grayLines = new RgbColor(0, 0, 32);
			RgbColor zipColor = new RgbColor(255, 255, 224);
			RgbColor desc = new RgbColor(128, 128, 128);

			// Random horizontal source offset makes the static texture jump every frame.
			int r = Game.RNG.Next() % 256;

			var fill = new TexturedDrawCall() {
				texture = ImageManager.GetImage("Scenes/TimesSquare/static.png"),
				depth = 40060,
				area = new Rectangle(r, 0, 320, 240),
				pos = new Position(0, 0),
				color = new RgbColor(taroFillColor)
			};
			ret.Add(fill);
			
			var ltbrFlag = new TexturedDrawCall() {
				texture = ImageManager.GetImage("Media/MatchUp/bg.png"),
				depth = 40059,
				area = new Rectangle(GameManager.UniversalCounter * 12, 0, 320, 240),
				pos = new Position(0, 0),
				color = new RgbColor(64, 64, 255, 96),
				blendMode = GfxBlendMode.ADD
			};
			ret.Add(ltbrFlag);

			var shift = new Position(GameManager.UniversalCounter, -GameManager.UniversalCounter);

			var aroundRed = new TexturedDrawCall() {
				texture = ImageManager.GetImage("Scenes/WireframeTest/grid.png", RgbColor.BLACK),
				depth = 40050,
				area = new Rectangle(shift.x, shift.y, 320, 240),
				pos = new Position(0, 0),
				color = redLines,
				blendMode = GfxBlendMode.ADD
			};
			ret.Add(aroundRed);

			// Copy of the grid layer scrolling the other way horizontally, at half speed.
			var aroundRedOpp = new TexturedDrawCall(aroundRed);
			aroundRedOpp.area.pos = new Position(-shift.x / 2.0, shift.y);
			ret.Add(aroundRedOpp);

			var steelAssGray = new TexturedDrawCall() {
				texture = ImageManager.GetImage("Scenes/WireframeTest/steelAss.png", RgbColor.BLACK),
				depth = 40055,
				area = new Rectangle(GameManager.UniversalCounter * 6, 0, 320, 240),
				pos = new Position(0, 0),
				color = grayLines,
				blendMode = GfxBlendMode.ADD
			};
			ret.Add(steelAssGray);

			var taroTopPos = new Position(0, taroY);
			var taroClosePos = taroTopPos + POINT_OFFSET;

			var taroFront = new TexturedDrawCall() {
				texture = ImageManager.GetImage(taro, RgbColor.BLACK),
				depth = 40020,
				area = new Rectangle(0, 0, 320, (int) POINT_OFFSET.y),
				pos = taroTopPos,
				color = zipColor,
				blendMode = GfxBlendMode.ADD
			};
			ret.Add(taroFront);

			// The lower piece starts POINT_OFFSET.y rows down, both on screen and in the texture;
			// with y 52 it shows source rows 52 to 675.
			var taroFrontLower = new TexturedDrawCall(taroFront);
			taroFrontLower.pos.y += (int) POINT_OFFSET.y;
			taroFrontLower.area.y = (int) POINT_OFFSET.y;
			taroFrontLower.area.height = 676 - (int) POINT_OFFSET.y;
			ret.Add(taroFrontLower);

			var taroClose = new TexturedDrawCall() {
				texture = ImageManager.GetImage(CLOSEUP_TEXS[mode], RgbColor.BLACK),
				depth = 40015,
				area = new Rectangle(0, 0, 320, 360),
				pos = new Position(0, 0),
				color = zipColor,
				blendMode = GfxBlendMode.ADD
			};
			ret.Add(taroClose);

			// Example: closeAmt 0.5 and taroY 20 give a focus y of 72, so the close-up is drawn at
			// y 36 from source row 16 with height 180; at closeAmt 1 it sits at y 0.
			int heightToCut = (int) (closeAmt * taroClose.area.height);
			taroClose.area.y = taroClosePos.y * (1 - closeAmt) - taroY;
			taroClose.area.height = heightToCut;
			taroClose.pos.y = taroClosePos.y * (1 - closeAmt);

			// A negative source row is clamped to 0, and the screen position moves down by the
			// same amount so the image stays aligned.
			if (taroClose.area.y < 0) {
				taroClose.pos.y -= taroClose.area.y;
				taroClose.area.y = 0;
			}
			// Trims the upper piece so it ends where the close-up starts.
			if (taroFront.y + taroFront.height > taroClose.y)
				taroFront.height = (int) (taroClose.y - taroFront.y);
			// Pushes the lower piece below the close-up and advances its source row by the same
			// distance, so its texture content does not slide.
			if (taroFrontLower.y < taroClose.y + taroClose.height) {
				var oldY = taroFrontLower.y;
				taroFrontLower.y = taroClose.y + taroClose.height;
				taroFrontLower.area.y += taroFrontLower.y - oldY;
			}

			// The guide lines are skipped when lineAmt is near zero; they blink by using half
			// alpha for 4 of every 8 frames.
			if (lineAmt > 0.01) {
				var yellow = new RgbColor(RgbColor.YELLOW);
				if (GameManager.UniversalCounter % 8 < 4)
					yellow.a = 127;
				// The left line moves from x 0 toward 4 px left of the focus; with lineAmt 0.5 and
				// focus x 96 it sits at 46.
				var leftLine = (int) (lineAmt * (taroClosePos.x - 4));
				var leftYLine = new LineDrawCall() {
					line = new Line(leftLine, 0, leftLine, Consts.VIEW_HEIGHT),
					color = yellow,
					depth = 40010,
					blendMode = GfxBlendMode.ADD
				};
				ret.Add(leftYLine);

				// Mirror of the left line: it moves in from the right edge toward 4 px right of
				// the focus.
				var rightLine = Consts.VIEW_WIDTH - (int) (lineAmt * (Consts.VIEW_WIDTH - (taroClosePos.x + 4)));
				var rightYLine = new LineDrawCall() {
					line = new Line(rightLine, 0, rightLine, Consts.VIEW_HEIGHT),
					color = yellow,
					depth = 40010,
					blendMode = GfxBlendMode.ADD
				};
				ret.Add(rightYLine);

				var topLine = (int) (lineAmt * (taroClosePos.y - 3));
				var topYLine = new LineDrawCall() {
					line = new Line(0, topLine, Consts.VIEW_WIDTH, topLine),
					color = yellow,
					depth = 40010,
					blendMode = GfxBlendMode.ADD
				};
				ret.Add(topYLine);

				var botLine = Consts.VIEW_HEIGHT - (int) (lineAmt * (Consts.VIEW_HEIGHT - (taroClosePos.y + 3)));
				var botYLine = new LineDrawCall() {
					line = new Line(0, botLine, Consts.VIEW_WIDTH, botLine),
					color = yellow,
					depth = 40010,
					blendMode = GfxBlendMode.ADD
				};
				ret.Add(botYLine);
			}

			var leftBottomDesc = new TexturedDrawCall() {
				texture = ImageManager.GetImage("Scenes/WireframeTest/suitDesc.png", RgbColor.BLACK),
				depth = 40000,
				area = new Rectangle(GameManager.UniversalCounter * 4, 0, 320, 8),
				pos = new Position(0, 4),
				color = desc,
				blendMode = GfxBlendMode.ADD
			};
			ret.Add(leftBottomDesc);

			// Copy of the description strip that scrolls in the opposite direction, placed near
			// the bottom at y 228.
			var rightTopDesc = new TexturedDrawCall(leftBottomDesc);
			rightTopDesc.area.x = -rightTopDesc.area.x;
			rightTopDesc.pos = new Position(0, 228);
			ret.Add(rightTopDesc);
		}

	}
}
