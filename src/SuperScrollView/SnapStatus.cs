/*
 * Steps of a snap in order: no target, target chosen, moving, finished.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    //snap status
    public enum SnapStatus
    {
        NoTargetSet,
        TargetHasSet,
        SnapMoving,
        SnapMoveFinish
    }
}
