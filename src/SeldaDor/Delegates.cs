/*
 * Callback signatures for a dropdown click and a posted item's result.
 */
namespace SeldaDor
{
    public delegate void DropDownClicked();
    internal delegate void PostedEventHandler(PostData item, string result);
}
