/*
 * Holds an object's hit points as one mutable integer.
 */
namespace SteelAssaultCs.Engine.Components
{
    class Health
    {
        /// <summary>
        /// Never clamped here, so zero or negative values are stored unchanged.
        /// </summary>
        public int amt;

        public Health(int amt)
        {
            this.amt = amt;
        }
    }
}
