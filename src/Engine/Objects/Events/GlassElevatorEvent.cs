using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Events
{
    /// <summary>
    /// The glass elevator ride. The view itself stays still; fakeCameraVel is the motion the ride
    /// pretends the camera has, which GlassElevatorCloud reads to drift the clouds against it.
    /// </summary>
    class GlassElevatorEvent : GameObject
    {
        /// <summary>
        /// The elevator climbs, so the pretended camera moves up one pixel a frame.
        /// </summary>
        public Velocity fakeCameraVel = new Velocity(0, -1);
    }
}
