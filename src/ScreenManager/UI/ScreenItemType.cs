namespace PELLERIX.UI
{
    public enum ScreenItemType
    {
        Panel,
        Dialog,
        Layout,
        Widget
    }
}
