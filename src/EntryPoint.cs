/*
 * Creates the single Game, exposes it statically, runs it, then disposes it.
 */
using Microsoft.Xna.Framework;

namespace SteelAssaultCs
{
	class EntryPoint
	{
		public static Game Game;

		static void Main()
		{
			using (Game g = new Game())
			{
				EntryPoint.Game = g;
				g.Run();
			}
		}
	}
}
