/*
 * Returns the stored config field, unchanged, through the ProviderBase GetProvider override.
 */
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.UI;
internal sealed class ConfigProvider : ProviderBase
{
    private readonly Config config;
    public override Config GetProvider()
    {
        return config;
    }
}
