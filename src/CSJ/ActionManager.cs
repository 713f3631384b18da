/*
 * Holds one shared set of ad event callbacks. Ad listeners fetch the single instance through
 * GetActionManager and call the On methods, which run whichever delegate is stored in the matching
 * slot. Game code fills the slots with the Set methods or by assigning the public fields directly.
 * InitADAction empties all eight slots, after which every On call does nothing until handlers are
 * set again.
 */
using System;

namespace CSJ
{
    public class ActionManager
    {
        /// <summary>
        /// Created on the first GetActionManager call and then returned to every later caller, so
        /// all listeners share the same callback slots.
        /// </summary>
        private static ActionManager actionManager;

        public Action VideoCompleteAction;

        public Action CloseAction;

        public Action ShowAction;

        public Action VideoBarClickAction;

        /// <summary>
        /// Receives a JSON string; RewardVideoAdListener sends the error code and message
        /// serialized together.
        /// </summary>
        public Action<string> ErrorAction;

        public Action VideoErrorAction;

        /// <summary>
        /// Receives a JSON string holding the verify flag, amount and name from
        /// RewardAdInteractionListener.
        /// </summary>
        public Action<string> VerifyAction;

        public Action SkippedVideoAction;

        public static ActionManager GetActionManager()
        {
            if (actionManager == null)
            {
                actionManager = new ActionManager();
            }
            return actionManager;
        }

        public void InitADAction()
        {
            VideoCompleteAction = null;
            CloseAction = null;
            ShowAction = null;
            VideoBarClickAction = null;
            ErrorAction = null;
            VideoErrorAction = null;
            VerifyAction = null;
            SkippedVideoAction = null;
        }

        public void OnVideoCompleteAction()
        {
            // With no handler set, the event is dropped without any error.
            if (VideoCompleteAction != null)
            {
                VideoCompleteAction();
            }
        }

        public void OnCloseAction()
        {
            if (CloseAction != null)
            {
                CloseAction();
            }
        }

        public void OnShowAction()
        {
            if (ShowAction != null)
            {
                ShowAction();
            }
        }

        public void OnVideoBarClickAction()
        {
            if (VideoBarClickAction != null)
            {
                VideoBarClickAction();
            }
        }

        public void OnErrorAction(string json)
        {
            // The JSON text is passed on as it is, without parsing.
            if (ErrorAction != null)
            {
                ErrorAction(json);
            }
        }

        public void OnVideoErrorAction()
        {
            if (VideoErrorAction != null)
            {
                VideoErrorAction();
            }
        }

        public void OnVerifyAction(string json)
        {
            if (VerifyAction != null)
            {
                VerifyAction(json);
            }
        }

        public void OnSkippedVideoAction()
        {
            if (SkippedVideoAction != null)
            {
                SkippedVideoAction();
            }
        }

        /// <summary>
        /// Each Set assigns rather than adds, so it replaces any earlier handler; passing null
        /// removes it.
        /// </summary>
        public void SetVideoCompleteAction(Action action)
        {
            VideoCompleteAction = action;
        }

        public void SetCloseAction(Action action)
        {
            CloseAction = action;
        }

        public void SetShowAction(Action action)
        {
            ShowAction = action;
        }

        public void SetVideoBarClickAction(Action action)
        {
            VideoBarClickAction = action;
        }

        public void SetErrorAction(Action<string> action)
        {
            ErrorAction = action;
        }

        public void SetVideoErrorAction(Action action)
        {
            VideoErrorAction = action;
        }

        public void SetVerifyAction(Action<string> action)
        {
            VerifyAction = action;
        }

        public void SetSkippedVideoAction(Action action)
        {
            SkippedVideoAction = action;
        }
    }
}
