/*
 * Gives API data types a shallow copy of themselves, so nested lists and objects stay shared with
 * the original.
 */
namespace ApiData
{
    /// <summary>
    /// 複製できるAPIデータ
    /// </summary>
    public class Cloneable
    {
        public T Clone<T>() where T : Cloneable
        {
            return (T)MemberwiseClone();
        }
    }
}
