// Stand-in for Hardcodet.NotifyIcon.Wpf, which is not served here: its TaskbarIcon hands on to the TaskbarIcon of
// the served H.NotifyIcon.Wpf package.
namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
    }
}
