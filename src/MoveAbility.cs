/*
 * Moves the animal on each Act: it turns about the vertical axis by the x input, then steps along
 * its flattened forward by the z input, through the CharacterController, else the Rigidbody, else
 * the Transform. With rotateToGround it then tilts toward the slope below.
 */
using UnityEngine;

/// <summary>
/// Walking: turns on the spot and goes forward or, slower, back; it can lean to the ground's slope.
/// </summary>
[Prefix("Передвижение", "Move", PrefixAttribute.PrefixType.Show)]
[UsesAnimation(tag = "move")]
public class MoveAbility : BaseMoveAbility
{
    public float maxMoveBackSpeed = 2f;

    public bool rotateToGround;

    protected override void Move()
    {
        Transform body = animal.animalTransform;
        body.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);
        // Only going back is capped: z = -1 with moveSpeed 5 gives -5, clamped to -2; z = 1 gives
        // 5, then both scale by speedMultiplier.
        float speed = Mathf.Max(moveDirection.z * moveSpeed, -maxMoveBackSpeed) * speedMultiplier;
        Vector3 step = body.forward.XZ().normalized * speed * refreshTime;
        if (animal.cc != null)
        {
            animal.cc.Move(step);
        }
        else if (animal.rb != null)
        {
            animal.rb.MovePosition(body.position + step);
        }
        else
        {
            body.position += step;
        }
        if (rotateToGround)
        {
            RotateToGround(body);
        }
    }

    private void RotateToGround(Transform body)
    {
        RaycastHit hit;
        // The ray starts half a unit up and runs 1.5, so it finds ground up to about a unit below,
        // ignoring triggers.
        if (Physics.Raycast(body.position + body.up * 0.5f, Vector3.down, out hit, 1.5f, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
        {
            // A forward built from the right axis and the ground normal lies along the slope and
            // keeps the heading.
            Quaternion slope = Quaternion.LookRotation(Vector3.Cross(body.right, hit.normal), hit.normal);
            // Quaternion.Lerp clamps its factor: at 0.02 s it moves 8% of the way, and from 0.25 s
            // on it snaps fully.
            body.rotation = Quaternion.Lerp(body.rotation, slope, refreshTime * 4);
        }
    }
}
