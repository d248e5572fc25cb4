namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    /// <summary>
    /// Sets up the atom test scene (object table "atomTest"): the camera the 3D objects are
    /// projected through, an atom, and its protons orbiting it on different axes.
    /// </summary>
    class AtomTestManager : GameObject
    {
        /// <summary>
        /// One spin per proton, in degrees a frame: about the vertical axis, about the horizontal
        /// axis, and a tilted orbit that mixes both.
        /// </summary>
        private static readonly Velocity3D[] SPINS =
        {
            new Velocity3D(3, 0, 0),
            new Velocity3D(0, 0, 3),
            new Velocity3D(2, 0, 2),
        };

        public override void init()
        {
            ObjectFactory.Create<Camera3D>();
            Atom3D atom = ObjectFactory.Create<Atom3D>();
            foreach (Velocity3D spin in SPINS)
            {
                Proton3D proton = ObjectFactory.Create<Proton3D>();
                proton.parent = atom;
                proton.rotVel3D.Copy(spin);
            }
        }
    }
}
