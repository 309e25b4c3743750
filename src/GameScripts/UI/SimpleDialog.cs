using UnityEngine;

namespace PELLERIX.UI
{
    /// <summary>
    /// Dialog screen item with no behaviour of its own. Opening, closing, animation and
    /// interactable handling all come from AScreenItem.
    /// </summary>
    public class SimpleDialog : AScreenItem
    {
        public override ScreenItemType ItemType()
        {
            return ScreenItemType.Dialog;
        }

        //the event listeners and any other functionality that is to be done when a window (or child window?) is opened
        protected override void OnOpen(object properties)
        {
        }

        //clean up the event listeners and anything else necessary
        protected override void OnClose(object properties)
        {

        }

        //update anything that has changed since this panel was opened
        protected override void OnRefresh(object properties)
        {

        }
    }
}
