/*
 * Tweens this transform to the target x, y and rotation from a CameraMovementValues asset, keeping
 * its own z.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class CameraMover : MonoBehaviour {
    private Sequence moveSequence;

    [SerializeField] [FoldoutGroup("Debug")] [AssetList] private CameraMovementValues debugValues;

    public void MoveTo(CameraMovementValues data)
    {
        // Completing a running sequence first snaps it to its end state, so the new tweens start
        // from where the previous move would have ended.
        if (this.moveSequence != null && !this.moveSequence.IsComplete())
        {
            this.moveSequence.Complete();
        }

        Vector3 targetPosition = new Vector3(data.toPosition.Value.x, data.toPosition.Value.y, this.transform.position.z);
        Tweener movementTween = this.transform.DOMove(targetPosition, data.duration, snapping: false);
        Tweener rotationTween = this.transform.DORotate(data.toRotation, data.duration, mode: RotateMode.Fast);

        this.moveSequence = DOTween.Sequence();
        // Both tweens are inserted at time zero, so the move and the rotation run together over
        // the same duration.
        this.moveSequence.Insert(0, movementTween);
        this.moveSequence.Insert(0, rotationTween);
        this.moveSequence.Play();
    }

    [Button, FoldoutGroup("Debug")]
    private void DebugMoveTo()
    {
        MoveTo(this.debugValues);
    }
}
