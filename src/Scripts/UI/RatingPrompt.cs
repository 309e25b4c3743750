/*
 * Counts starts of this screen item in PlayerPrefs and, once the count exceeds the threshold,
 * opens a rating dialog a single time. A saved flag then stops any later prompt or counting. Any
 * button closes the dialog.
 */
namespace PELLERIX.UI
{
    using UnityEngine;
    using Sirenix.OdinInspector;

    public class RatingPrompt : AScreenItem
    {
        private const string SAVESTRING_HADPROMPT = "hasHadRatingPrompt";
        private const string SAVESTRING_NUMGAMES = "numGames";
        /// <summary>
        /// PlayerPrefs has no boolean type, so the flag is stored as 1 or 0.
        /// </summary>
        private const int TRUE = 1;
        private const int FALSE = 0;

        [SerializeField]
        [Required]
        private SimpleDialog dialog;

        [SerializeField]
        private int numGamesBeforePrompt = 5;

        private void Start()
        {
            if (PlayerPrefs.GetInt(SAVESTRING_HADPROMPT, FALSE) == FALSE)
            {
                int numGames = PlayerPrefs.GetInt(SAVESTRING_NUMGAMES, 0);
                // With the default of 5, the stored count goes from 0 to 6 over six starts, and
                // the prompt opens on the seventh.
                if (numGames > numGamesBeforePrompt)
                {
                    // The flag is saved before the dialog opens, so the prompt never returns, even
                    // if the player ignores it.
                    PlayerPrefs.SetInt(SAVESTRING_HADPROMPT, TRUE);
                    TheScreenManager.Open(this.dialog);
                }
                else
                {
                    PlayerPrefs.SetInt(SAVESTRING_NUMGAMES, numGames + 1);
                }
            }
        }

        public void ClickedButton()
        {
            TheScreenManager.Close(dialog);
        }

        public override ScreenItemType ItemType()
        {
            return ScreenItemType.Dialog;
        }

        /// <summary>
        /// This item needs no work on open, close or refresh; the dialog it opens does the work.
        /// </summary>
        protected override void OnOpen(object properties)
        {
        }

        protected override void OnClose(object properties)
        {
        }

        protected override void OnRefresh(object properties)
        {
        }
    }
}
