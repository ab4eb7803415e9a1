namespace TinyIoC
{
    /// <summary>
    /// Chooses what happens when a type not registered in the container is requested.
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve type, even if the type isn't registered.
        /// 
        /// Registered types/options will always take precedence.
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Fail resolution if type not explicitly registered
        /// </summary>
        Fail,

        /// <summary>
        /// Attempt to resolve unregistered type if requested type is generic
        /// and no matching named options were found.
        /// </summary>
        GenericsOnly
    }

    /// <summary>
    /// Chooses what happens when a named registration cannot be found.
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Attempt unnamed resolution of type if named resolution failed
        /// </summary>
        AttemptUnnamedResolution,

        /// <summary>
        /// Fail resolution if name can't be found for type
        /// </summary>
        Fail
    }

}
