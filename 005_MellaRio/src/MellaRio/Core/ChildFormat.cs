/*
 * Creates a host that shares another host's application and parent, and whose font comes from the
 * application, given that host's font.
 */
using MellaRio.Core;

namespace MellaRio.Core
{
    internal class ChildFormat : HostBase
    {
        public ChildFormat(HostBase A_0)
            : base((FormHandle)A_0.AppImplementation, A_0.Parent)
        {
            A_0.ᜇ(this);
            dim = AppImplementation.ᜀ(A_0.Font());
            this.ᜂ(-1);
            this.ᜬ();
            this.ᜃ(A_0);
        }

        public override IFont Font()
        {
          // Returns the font stored by the constructor.
          return this.dim;
        }
    }
}
