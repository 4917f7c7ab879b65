using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the camera toward its target with optional damping and pulls it in front of walls between
/// the start point and the target.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    [SerializeField]
    public Transform target;
    [SerializeField]
    public float positionDamping;
    [SerializeField]
    public float rotationDamping;
    public bool useDamping = true;
    [Header("WallClip")]
    public bool useWallClip;
    public float sphereCastRadius = 0.3f;
    public LayerMask wallClipMask;
    public Transform wallClipStartPos;
    public Renderer[] transparentRenderers;
    public AnimationCurve transparencyByDistanceCurve;
    public List<Material> materials;
    private Transform transform;

    private void Awake()
    {
        this.transform = base.transform;
        if (this.target)
        {
            // Snaps to the target at start so the first damped frames do not sweep in from the
            // scene origin.
            this.transform.Set(this.target, false, false);
        }
    }

    private void FixedUpdate()
    {
        if (!this.target)
        {
            UnityEngine.Debug.LogError("There is no target!");
            return;
        }

        Vector3 position = this.target.position;
        if (this.useWallClip)
        {
            position = this.WallClipPosition();
        }

        if (this.useDamping)
        {
            // Moves a fraction deltaTime times damping per step, e.g. 0.02 times 5 covers a tenth
            // of the remaining gap.
            position = Vector3.Lerp(this.transform.position, position, Time.deltaTime * this.positionDamping);
            this.transform.position = position;
            // Rotation blends from the start point's rotation toward the target's by how far along
            // the start-to-target line the camera is, e.g. halfway gives a half blend; with no start
            // point it turns toward the target's.
            float blend = this.wallClipStartPos ? (this.transform.position - this.wallClipStartPos.position).magnitude / (this.wallClipStartPos.position - this.target.position).magnitude : 1f;
            Quaternion goalRotation = this.wallClipStartPos ? Quaternion.Lerp(this.wallClipStartPos.rotation, this.target.rotation, blend) : this.target.rotation;
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, goalRotation, Time.deltaTime * this.rotationDamping);
        }
        else
        {
            this.transform.Set(this.target, false, false);
        }
    }

    private Vector3 WallClipPosition()
    {
        Vector3 startToTarget = this.target.position - this.wallClipStartPos.position;
        // The ray starts one radius behind the start point so walls touching that point are still
        // hit.
        Ray ray = new Ray(this.wallClipStartPos.position - startToTarget.normalized * this.sphereCastRadius, startToTarget);
        RaycastHit raycastHit;
        if (Physics.SphereCast(ray, this.sphereCastRadius, out raycastHit, startToTarget.magnitude + this.sphereCastRadius, this.wallClipMask, QueryTriggerInteraction.Ignore))
        {
            // The camera stops six radii short of the hit point, keeping a margin from the wall,
            // but not behind the start point.
            return this.wallClipStartPos.position + startToTarget.normalized * Mathf.Max(0f, raycastHit.distance - this.sphereCastRadius * 6f);
        }

        return this.target.position;
    }
}
