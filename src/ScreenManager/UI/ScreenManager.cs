using System.Collections.Generic;
using UnityEngine;

namespace PELLERIX.UI
{
    public class ScreenManager : MonoBehaviour
    {
        //the items opened through the manager, the top one last
        private readonly List<AScreenItem> openItems = new List<AScreenItem>();

        //opens an item over the top one, which is closed so that its buttons stop
        public void Open(AScreenItem item)
        {
            if (openItems.Count > 0)
            {
                openItems[openItems.Count - 1].Close(null);
            }
            openItems.Add(item);
            item.gameObject.SetActive(true);
            item.Open(null);
        }

        //closes an item and opens again the one beneath
        public void Close(AScreenItem item)
        {
            openItems.Remove(item);
            item.Close(null);
            item.gameObject.SetActive(false);
            if (openItems.Count > 0)
            {
                openItems[openItems.Count - 1].Open(null);
            }
        }
    }
}
