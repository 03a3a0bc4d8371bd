/*
 * The layouts a cheat-menu alert can be asked for; CheatsMain.SShowAlert takes one.
 */
namespace Perception
{
    public enum AlertType
    {
        Default,
        NoScroll
    }
}
