// Stand-in for the web part base class. Mono's own WebPart throws when a part renders, so this
// one is compiled into the parts' assembly, where it takes the place of Mono's.
namespace System.Web.UI.WebControls.WebParts
{
    public abstract class WebPart : Panel, INamingContainer
    {
    }
}
