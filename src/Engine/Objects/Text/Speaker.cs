/*
 * Names the four speakers, which take the values 0 to 3.
 */
namespace SteelAssaultCs.Engine.Objects.Text
{
    public enum Speaker
    {
        Hans,
        Sonia,
        Taro,
        Clayton
    }
}
