// Stand-in for Util.Controls.ProgressRing of the Util.Controls WPF library, which is not served.
using System.Windows.Controls;

namespace Util.Controls
{
    public class ProgressRing : Control
    {
    }
}
