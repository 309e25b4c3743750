using UnityEngine;
using Sirenix.OdinInspector;
namespace PELLERIX.UI
{
/// <summary>
/// Dialog screen item that shows the tutorial until the player completes it once.
/// </summary>
public class Tutorial : AScreenItem
{
        #region HELPER_METHODS

        const string SAVESTRING = "hasDoneTutorial";
        const int TRUE = 1;
        const int FALSE = 0;

        [SerializeField, Required] SimpleDialog dialog;


        #endregion
        #region UNITY

        private void Start()
        {
            // A missing key reads as FALSE, so the dialog opens on first run and on every run
            // until CompleteTutorial stores TRUE.
            if (PlayerPrefs.GetInt(SAVESTRING, FALSE) == FALSE)
            {
                TheScreenManager.Open(dialog);
            }
        }

        public void CompleteTutorial()
        {
            PlayerPrefs.SetInt(SAVESTRING, TRUE);
            // Saved immediately so the completion flag survives even if the app is killed before
            // quitting.
            PlayerPrefs.Save();
            TheScreenManager.Close(dialog);

        }
        #endregion
        #region OVERRIDES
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
        #endregion
    }
}
