/*
 * A generic contract with one Copy method that takes a T.
 */
namespace SteelAssaultCs.Interfaces
{
    interface ICopyable<T>
    {
        void Copy(T obj);
    }
}
