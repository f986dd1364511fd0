/*
 * Marker attribute that carries no data; its presence on a member is the whole signal, and it
 * cannot be subclassed.
 */
namespace SharpConfig {
    /// <summary>
    /// An attribute that explicitly tells the processing algorithm
    /// to completely ignore a specific field or property.
    /// </summary>
    public sealed class IgnoreAttribute : System.Attribute {
        public IgnoreAttribute() {
        }
    }
}
