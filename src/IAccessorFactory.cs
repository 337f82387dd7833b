/*
 * Declares two generic factory contracts, each with one parameterless method that returns a value
 * of type T.
 */
namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Accessorを提供するファクトリ
    /// </summary>
    public interface IAccessorFactory<T>
    {
        T GetAccessor();
    }

    /// <summary>
    /// サービスのプロキシを生成するファクトリ
    /// </summary>
    public interface IServiceProxyFactory<T>
    {
        T Create();
    }
}
