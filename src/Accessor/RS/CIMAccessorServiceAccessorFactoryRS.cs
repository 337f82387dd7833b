namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS
{
    /// <summary>
    /// Client Accessor Factory for CI Message Service RS
    /// </summary>
    public class CIMAccessorServiceAccessorFactoryRS : IAccessorFactory<ICIMAccessorServiceAccessorRS>
    {
        #region Methods
        public ICIMAccessorServiceAccessorRS GetAccessor()
        {
            // Each call returns a fresh accessor, and its constructor already creates the service
            // proxy, so every accessor owns its own channel.
            return new CIMAccessorServiceAccessorRS();
        }
        #endregion
    }
}
