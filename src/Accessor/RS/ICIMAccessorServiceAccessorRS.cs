using System;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS
{
    /// <summary>
    /// Client side accessor of the RS service; disposing it closes its channel.
    /// </summary>
    public interface ICIMAccessorServiceAccessorRS :
        ICIMAccessorServiceRS,
        IDisposable
    {
    }
}
