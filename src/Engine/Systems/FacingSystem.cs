using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Turns FacingPlayerMarker objects toward the player. Sprites face left (and up) unflipped,
    /// as DamageSystem's mirroring for Direction.RIGHT shows. horizontal sets the Direction
    /// component, or the sprite's flipX without one; vertical flips the sprite when the player is
    /// below; angled rotates the sprite so its facing side points at the player.
    /// </summary>
    static class FacingSystem
    {
        public static void update()
        {
            var player = ObjectUtil.GetPlayer();
            if (player == null)
            {
                return;
            }
            var playerCtr = ObjectUtil.GetCenter(player);

            ObjectFactory.Objs.Each<FacingPlayerMarker>((obj, marker) =>
            {
                if (!marker.active)
                {
                    return;
                }
                var ctr = ObjectUtil.GetCenter(obj);
                var dir = ObjectUtil.FacePlayerDirection(obj);
                obj.tryGet<Sprite>(out var spr);

                if (marker.horizontal)
                {
                    if (obj.has<Direction>())
                    {
                        obj.add<Direction>(dir);
                    }
                    else if (spr != null)
                    {
                        spr.flipX = dir == Direction.RIGHT;
                    }
                }
                if (marker.vertical && spr != null)
                {
                    spr.flipY = playerCtr.y > ctr.y;
                }
                if (marker.angled && spr != null)
                {
                    double angle = ctr.angleTo(playerCtr);
                    bool facingRight = marker.horizontal && dir == Direction.RIGHT;
                    spr.rotation = facingRight ? angle : angle - 180;
                }
            });
        }
    }
}
