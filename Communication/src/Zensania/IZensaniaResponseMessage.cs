using System.Diagnostics.CodeAnalysis;

namespace Communication.Zensania
{
    /// <summary>
    /// Base interface for all Zensania response items. Used for the ModeshapeUpdater to identify which messages are 
    /// response related.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Reviewed. Suppression is OK here.")]
    public interface IZensaniaResponseMessage
    {
        /// <summary>
        /// Gets the com object type that defines the type of communication
        /// </summary>
        string Type { get; }
    }
}
