// Stand-in for Util.Controls.FButton of the Util.Controls WPF library, which is not served.
using System.Windows.Controls;

namespace Util.Controls
{
    public class FButton : Button
    {
    }
}
