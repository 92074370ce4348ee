// LanvoDex stand-in (stubs/LanvoDex), the part that the presentation library (001_Spire) names. Its files name these
// LanvoDex namespaces in using lines without calling a member of them; a namespace of a referenced library exists
// only through a type, so each holds one empty internal type. ApsJumpType is the kind of a page's jump (link) area
// that 001's page renderer casts its numbers to.
namespace LanvoDex.Graphics { internal static class NamespaceHolder { } }
namespace LanvoDex.Security { internal static class NamespaceHolder { } }
namespace LanvoDex.Xml { internal static class NamespaceHolder { } }
namespace LanvoDex.Texts { internal static class NamespaceHolder { } }
namespace LanvoDex.Widget { internal static class NamespaceHolder { } }
namespace LanvoDex.Tables { internal static class NamespaceHolder { } }
namespace LanvoDex.Exporting.XPS.Schema { internal static class NamespaceHolder { } }
namespace LanvoDex.General.Paper.Drawing.Fonts.TrueType { internal static class NamespaceHolder { } }
namespace LanvoDex.General.Paper.Drawing.Ps { internal static class NamespaceHolder { } }
namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>The slide a jump goes to, as 001 numbers them.</summary>
    public enum ApsJumpType
    {
        NextPage = 1,
        PreviousPage = 2,
        FirstPage = 3,
        LastPage = 4,
        LastViewedPage = 5
    }
}
