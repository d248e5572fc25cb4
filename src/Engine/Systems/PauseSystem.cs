using SteelAssaultCs.Controls;

namespace SteelAssaultCs.Engine.Systems {
	/// <summary>
	/// START pressed toggles the pause; GameManager.update then updates only the objects that
	/// carry FunctionsWhileGamePaused.
	/// </summary>
	static class PauseSystem {
		public static void update() {
			if (Input.IsPressed[Controller.START]) {
				GameManager.Paused = !GameManager.Paused;
			}
		}
	}
}
