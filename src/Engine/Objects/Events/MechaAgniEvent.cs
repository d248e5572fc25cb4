using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Events
{
    /// <summary>
    /// Starts the Mecha Agni fight (object table "mechaAgniEvent"): it creates the body, which
    /// reads this event back when it dies to send the closing wall of fire.
    /// </summary>
    class MechaAgniEvent : GameObject
    {
        /// <summary>
        /// Screen x of the wall of fire, or -1 while there is none.
        /// </summary>
        private int wallX = -1;

        public override void init()
        {
            ObjectFactory.Create<MABase>();
        }

        /// <summary>
        /// Sends a wall of fire across the view from its left edge, 16 pixels a frame.
        /// </summary>
        public void flameWall()
        {
            wallX = 0;
            AudioManager.PlaySound(SoundID.Fire);
        }

        public override void update()
        {
            if (wallX < 0)
            {
                return;
            }

            // A column of flames, one every 32 pixels from the top of the view to its bottom,
            // drawn in front of the body like the end of its death burst.
            Position c = GameManager.Camera.pos;
            for (int y = 0; y <= Consts.VIEW_HEIGHT; y += 32)
            {
                FlameBall.Flamethrower(pos: c + new Position(wallX, y), speed: 2, maxSpeed: 3, scale: 8, baseDirection: 0,
                    clockwise: y % 64 == 0, oddSpread: false, flameTrail: false, depth: 50);
            }

            wallX += 16;
            if (wallX > Consts.VIEW_WIDTH)
            {
                wallX = -1;
            }
        }
    }
}
