using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
namespace PELLERIX.UI {
/// <summary>
/// Base for anything the ScreenManager opens and closes. It drives optional open and close animator
/// triggers. While closed it disables child selectables and remembers their previous state.
/// </summary>
public abstract class AScreenItem : SerializedMonoBehaviour {
        #region BASE

        #region ANIMATOR_SUPPORT
        private const string ANIMATORTRIGGER_OPEN = "open";                         //the open trigger passed to the animator
        private const string ANIMATORTRIGGER_CLOSE = "close";                       //the close trigger passed to the animator
        private const string ANIMATORSTATE_OPEN = "Open";                           //the open state
        private const string ANIMATORSTATE_CLOSE = "Close";                         //the close state

        /// <summary>
        /// Hidden for widgets through OdinIsWidget.
        /// </summary>
        [SerializeField, DisableInPlayMode, HideIf("OdinIsWidget")] private Animator animator;
        #endregion

        #region ABSTRACT_METHODS
        public abstract ScreenItemType ItemType();

        //the event listeners and any other functionality that is to be done when a window (or child window?) is opened
        protected abstract void OnOpen(object properties);

        //clean up the event listeners and anything else necessary
        protected abstract void OnClose(object properties);

        //update anything that has changed since this panel was opened
        protected abstract void OnRefresh(object properties);
        #endregion
        #endregion

        /// <summary>
        /// Maps a game event to an animator trigger that is fired whenever that event is raised
        /// while this item is enabled.
        /// </summary>
        [SerializeField, ShowIf("OdinIsAnimatorAttached")] private Dictionary<GameEvent, string> gameEventAnimatorTriggers = new Dictionary<GameEvent, string>();

        /// <summary>
        /// Holds each child selectable's interactable state as captured by Close, until Open
        /// restores it.
        /// </summary>
        [ShowInInspector, HideInEditorMode, DisableInPlayMode] private Dictionary<Selectable, bool> uiSelectables = new Dictionary<Selectable, bool>();

        private readonly Dictionary<GameEvent, System.Action> animatorListeners = new Dictionary<GameEvent, System.Action>();

        #region UNITY
        //animator event listeners
        private void OnEnable()
        {
            if (animator)
            {
                foreach (var pair in gameEventAnimatorTriggers)
                {
                    // Each lambda captures its own pair, so every event fires its own trigger.
                    System.Action listener = () => animator.SetTrigger(pair.Value);
                    // Stored so OnDisable can remove the same delegate instance. A newly built
                    // lambda would not match and could not be removed.
                    animatorListeners[pair.Key] = listener;
                    EventManager.StartListening(pair.Key, listener);
                }
            }
        }

        //animator event listeners
        private void OnDisable()
        {
            if (animator)
            {
                foreach (var pair in animatorListeners)
                {
                    EventManager.StopListening(pair.Key, pair.Value);
                }
            }
            // Cleared even without an animator, so a later OnEnable starts from an empty map.
            animatorListeners.Clear();
        }
        #endregion
        #region CACHE

        private ScreenManager _screenManagerCache;
        public ScreenManager TheScreenManager
        {
            get
            {
                // Looked up from this object and its parents on first use. If nothing is found,
                // the lookup is retried on the next access.
                if (_screenManagerCache == null)
                {
                    _screenManagerCache = GetComponentInParent<ScreenManager>();
                }
                return _screenManagerCache;
            }
            private set { }
        }
        #endregion


        #region Public Methods

        //called when the panel is to be opened (either closed in the hierarchy or off screen)
        public void Open(object properties)
        {
            // OnOpen runs before the animator trigger and before interactables are restored.
            OnOpen(properties);

            //animator support
            if (animator)
            {
                // Only layer 0 of the animator is checked.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName(ANIMATORSTATE_OPEN))
                {
                    //only trigger the animator IF it's not currently in the OPEN STATE
                    animator.SetTrigger(ANIMATORTRIGGER_OPEN);
                }
            }

            //turn interactables back on
            foreach (var element in uiSelectables)
            {
                // Restores the state captured in Close, so elements that were already
                // non-interactable stay off.
                element.Key.interactable = element.Value;
            }
            // Cleared so a second Open does not reapply stale states.
            uiSelectables.Clear();
        }

        //called when the panel is to be closed (either by hiding or putting off screen)
        public void Close(object properties)
        {
            //turn off interactables
            uiSelectables.Clear();
            // Only active selectables are captured, because GetComponentsInChildren skips inactive
            // ones by default.
            var interactables = GetComponentsInChildren<Selectable>();
            foreach (var element in interactables)
            {
                // Add cannot hit a duplicate key because the map was cleared just above.
                uiSelectables.Add(element, element.IsInteractable());
                element.interactable = false;
            }
            OnClose(properties);

            //animator support
            if (animator)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName(ANIMATORSTATE_CLOSE))
                {
                    //only trigger the animator IF it's not currently in the CLOSED STATE
                    animator.SetTrigger(ANIMATORTRIGGER_CLOSE);
                }
            }
        }

        //only called if the game object is actually open and in the hierarchy
        public void Refresh(object properties)
        {
            // Inactive items skip OnRefresh entirely, so refresh data sent while hidden is lost.
            if (this.gameObject.activeInHierarchy)
            {
                OnRefresh(properties);
            }
        }
        #endregion


        #region ODIN_VALIDATORS
        private bool OdinIsAnimatorAttached()
        {
            return animator != null;
        }

        private bool OdinIsWidget()
        {
            // Drives HideIf on the animator field. It calls the subclass's ItemType in the editor.
            return ItemType() == ScreenItemType.Widget;
        }
        #endregion
    }
}
