using System.IO;
using System.Reflection;

namespace DrariFen.Client.Properties
{
    /// <summary>
    /// The client's own media: the conflict alert's sound (Resources/ConflictBubble.wav, embedded
    /// as "DrariFen.Client.Properties.ConflictBubble.wav").
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// A new stream over the sound each time.
        /// </summary>
        internal static UnmanagedMemoryStream ConflictBubble
        {
            get { return (UnmanagedMemoryStream)typeof(Resources).Assembly.GetManifestResourceStream("DrariFen.Client.Properties.ConflictBubble.wav"); }
        }
    }
}
