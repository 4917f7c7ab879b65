/*
 * Moves an animal along walls and ceilings. Each Move probes for a surface ahead, then below, then
 * through a sweep of angled rays, and turns the animal's up toward the hit normal. When nothing is
 * found, the animal falls with gravity until a collision stay ends the fall. Endurance drains
 * while crawling. A CapsuleCollider is needed; without one, AbilityStart calls AddDeactivator
 * instead of placing the probe.
 */
using UnityEngine;
using System.Collections;

[Prefix("'Тараканье' передвижение", "Работает только с капсульным коллайдером", PrefixAttribute.PrefixType.Show)]
[UsesAnimation(tag = "surfaceMove")]
public class WallMoveAbility : BaseMoveAbility
{
	public LayerMask raycastMask;
	public GameObject buttonFall;
	public float enduranceDecrease = 1;
	public float fallOffButtonShowAngle = 45;

	/// <summary>
	/// Set from the start of a fall until the next collision stay; Move skips all probing while it
	/// is set.
	/// </summary>
	private bool falling;
	private Coroutine fallCoroutine;
	private CapsuleCollider capsule;
	private Endurance endurance;
	private Vector3 totalVelocity;
	private float raycastLength;
	private Transform selfTransform;


	public override void AbilityStart()
	{
		base.AbilityStart();

		selfTransform = transform;
		endurance = this.GetAbility<Endurance>();
		capsule = animal.GetComponent<CapsuleCollider>();

		if (capsule != null)
		{
			// Places this probe transform at the front of the capsule's inner segment: the center
			// plus (height/2 − radius) along local forward.
			selfTransform.localPosition = capsule.center + (capsule.height / 2 - capsule.radius) * Vector3.forward;
		}
		else
		{
			AddDeactivator(animal);
		}
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		foreach (var animator in animal.animators)
		{
			if (animator != null)
			{
				animator.SetInteger("moveType", 0);
			}
		}

		// Gravity stays off while crawling; only FallCoroutine turns it on, and only during a
		// fall.
		animal.useGravity = false;
		animal.collisionCheckers.Add(this);
	}

	protected override void OnDeactivate()
	{
        base.OnDeactivate();
		animal.collisionCheckers.Remove(this);
		if (buttonFall != null)
			buttonFall.SetActive(false);
	}

	protected override void Move()
	{
		totalVelocity = animal.animalTransform.forward * moveDirection.z * moveSpeed * speedMultiplier;
		// The probe moves to the front or the back of the capsule with the sign of
		// moveDirection.z, so probing follows the direction of travel.
		selfTransform.localPosition = capsule.center + moveDirection.z * (capsule.height / 2 - capsule.radius) * Vector3.forward;

		if (falling)
			return;

		if (endurance != null)
			endurance.Value -= enduranceDecrease * refreshTime;

		// The probe reaches one radius plus one step's travel.
		raycastLength = capsule.radius + moveSpeed * speedMultiplier * refreshTime;
        Vector3 direction = selfTransform.forward * (moveDirection.z >= 0 ? 1 : -1);

		Ray ray = new Ray(selfTransform.position, direction);
		RaycastHit hit;
		// When a surface is ahead, the turn rate is radius/distance, so closer walls turn the
		// animal faster. For example, radius 0.5 hit at 0.25 gives 2 before LerpRotate scales it.
		if (Physics.SphereCast(ray, capsule.radius * 0.8f, out hit, raycastLength, raycastMask))
		{
			LerpRotate(hit.normal, capsule.radius / hit.distance);
		}
		else
		{
			Ray downRay = new Ray(selfTransform.position, transform.up * -1);
			RaycastHit downHit;
			if (Physics.SphereCast(downRay, capsule.radius * 0.8f, out downHit, raycastLength, raycastMask))
			{
				// When ground is below, the rate grows with distance, pulling the animal back
				// toward the surface faster the further away it is.
				LerpRotate(downHit.normal, downHit.distance * 2);
			}
			else
			{
				SideRaycasts(moveDirection.z >= 0 ? 1 : -1);
            }
		}
		animal.animalTransform.Rotate(Vector3.up * moveDirection.x * rotateSpeed * refreshTime);
		// Subtracting up adds a constant pull of one unit toward the current surface.
		totalVelocity -= animal.animalTransform.up;
		if (animal.cc != null)
		{
			animal.cc.Move(totalVelocity * refreshTime);
		}
		else
		{
			animal.rb.velocity = totalVelocity;
		}
	}

	/// <summary>
	/// Sweeps from straight down toward the side opposite the travel direction, moving the weight
	/// by 0.2 each step and lengthening the reach each time. A hit tilts the animal toward that
	/// normal; no hit starts a fall.
	/// </summary>
	private void SideRaycasts(float direction)
	{
		RaycastHit hit = new RaycastHit();
		Ray angleRay = new Ray(selfTransform.position, selfTransform.up * -1);
		float i = 1;
		while (Physics.Raycast(angleRay, out hit, raycastLength, raycastMask, QueryTriggerInteraction.Ignore) == false && i >= 0)
		{
			angleRay.direction = selfTransform.up * -i + selfTransform.forward * -direction * (1 - i);
			i -= 0.2f;
			raycastLength += moveSpeed * speedMultiplier * refreshTime;
		}

		if (hit.collider != null)
		{
			LerpRotate(hit.normal, hit.distance + Vector3.Angle(angleRay.direction, hit.normal) * Mathf.Deg2Rad);
		}
		else
		{
			FallOff();
		}
	}


	private void LerpRotate(Vector3 normal, float speed)
	{
		// The rate is scaled by speed and multiplier, then multiplied by deltaTime as the lerp
		// factor, so the animal turns gradually instead of snapping.
		speed *= speedMultiplier * moveSpeed;

		Vector3 up = Vector3.Lerp(animal.animalTransform.up, normal, Time.deltaTime * speed);
		Vector3 forward = Vector3.Lerp(selfTransform.forward, Vector3.Cross(selfTransform.right, normal), Time.deltaTime * speed);
        
        animal.animalTransform.LookAt(animal.animalTransform.position + forward, up);

		if (buttonFall != null)
		{
			// The fall button shows only while the surface normal is tilted more than
			// fallOffButtonShowAngle from world up.
			if (Vector3.Angle(normal, Vector3.up) > fallOffButtonShowAngle)
			{
				buttonFall.SetActive(true);
			}
			else
			{
				buttonFall.SetActive(false);
			}
		}

	}

	public void FallOff()
	{
		if (!falling)
			fallCoroutine = StartCoroutine(FallCoroutine());
	}

	/// <summary>
	/// Any collision stay ends a fall, stops the fall coroutine and switches gravity off again.
	/// </summary>
	public override void AnimalOnCollisionStay(Collision col)
	{
		falling = false;
		if (fallCoroutine != null) StopCoroutine(fallCoroutine);
        animal.useGravity = false;
	}


	private IEnumerator FallCoroutine()
	{
		if (buttonFall != null)
			buttonFall.SetActive(false);
		falling = true;
		animal.animalTransform.Translate(Vector3.up * 0.1f);                          //Поднимаю анимала в случае, если он тупо ниже нужного уровня
		animal.animalTransform.eulerAngles = animal.animalTransform.eulerAngles.Y();

		animal.useGravity = true;

		// Runs once per frame until AnimalOnCollisionStay clears falling.
		while (falling)
		{
			animal.animalTransform.eulerAngles = animal.animalTransform.eulerAngles.YZ();
			yield return 0;
		}
		animal.useGravity = false;
	}

	protected override void CastPlayerJoystick()
	{
		var joystick = Player.Instance.Joystick;
		moveDirection = new Vector3(joystick.x, 0, joystick.y);
	}

	protected override void CastBotMovement()
	{
		// Bots follow the path-finder's direction flattened to XZ while it is active. When
		// mustLookOnTarget is set and the target is reached, they turn toward it by
		// refreshTime·rotateSpeed/90 each step.
		if (pathFindAbility.active)
		{
			moveDirection = pathFindAbility.moveDirection.XZ();
            
		}
		if ((animal as Bot).mustLookOnTarget && pathFindAbility.TargetReached)
		{			
			var rot = Quaternion.LookRotation(pathFindAbility.target.position - transform.position, Vector3.up);
			animal.animalTransform.rotation = Quaternion.Lerp(animal.animalTransform.rotation, rot, refreshTime * rotateSpeed / 90);
		}
	}

}
