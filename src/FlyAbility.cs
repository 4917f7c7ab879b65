/*
 * Moves an animal through the air, steered by the player's joystick or a bot's path finding.
 * Activating turns gravity off, adds this as a deactivator to the listed abilities, sets animator
 * moveType to 1 and lifts the animal above water. Deactivating undoes that and forgets the
 * remembered grounds. Each Move eases forward speed toward the input, adds vertical input, keeps
 * the animal waterGap above water unless it may drop in, and tilts the body toward pitch and roll
 * targets. Ground in the trigger enables the land button, and water with fallOnWater switches to a
 * swim, walk or wall move. Level updates overwrite moveSpeed and rotateSpeed from the passive
 * speed and maneuver abilities.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[UsesAnimation("", "", UsesAnimationAttribute.MoveType.All, tag = "flyMove")]
[Prefix("Полет", null, PrefixAttribute.PrefixType.Show)]
public class FlyAbility : BaseMoveAbility, IItemChecker
{
    public System.Action flyUpdateLevelEvent;
    public PlayerTriggerCollider trigger;
    public GameObject flyButton;
    public GameObject landButton;
    public GameObject controls;

    public List<Ability> abilitiesToDeactivate;
    private FlightSpeedAbility passiveFlySpeedAbility;
    private FlightVectorAbility passiveManeuverAbility;

    [HeaderAttribute("Возможность залетать в воду с переключением на плавание/передвижение")]
    public bool fallOnWater;
    [HeaderAttribute("Fly")]
    public float rotateAngles = 30f;
    
    [HeaderAttribute("Минимальное передвижение вперед (0 если может зависать в воздухе)")]
    [Range(0,1)]
    public float minFlySpeed;
    //Минимальная высота над водой, если залетать в воду нельзя
    public float waterGap = 0.5f;

    int groundLayer;

    [SerializeField]
    List<GameObject> grounds;
    float currentFlySpeed;

    BaseMoveAbility onEnterWaterMove;
    ChangeMoveTypeAbility changeMoveType;
    int waterLayer;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        grounds = new List<GameObject>();
        passiveFlySpeedAbility = GetAbility<FlightSpeedAbility>();

        passiveManeuverAbility = GetAbility<FlightVectorAbility>();

        if(passiveFlySpeedAbility)
            SubscribeForLevelUpdate(passiveFlySpeedAbility);
        if(passiveManeuverAbility)
            SubscribeForLevelUpdate(passiveManeuverAbility);
    }

    public override void AbilityStart()
    {
        // Drops listed abilities the animal does not own, so deactivators are only added to its
        // own abilities.
        abilitiesToDeactivate.RemoveAll(a => !animal.abilities.Contains(a));
        changeMoveType = GetAbility<ChangeMoveTypeAbility>();
        base.AbilityStart();

        GetOnEnterWaterMove();

        groundLayer = LayerMask.NameToLayer("Ground");
        waterLayer = LayerMask.NameToLayer("Water");

        PathFindAbility path = GetAbility<PathFindAbility>();
        if (path != null)
        {
            // Marks water as usable by this animal's path finder.
            path.SetTagAvailability("water", true);
        }
    }

    private void GetOnEnterWaterMove()
    {
        // Prefers swimming, then walking, then wall movement as the move to switch to on water. It
        // stays null when the animal has none of these.
        onEnterWaterMove = GetAbility<SwimAbility>();
        if (onEnterWaterMove == null)
        {
            onEnterWaterMove = GetAbility<MoveAbility>();
        }
        if (onEnterWaterMove == null)
        {
            onEnterWaterMove = GetAbility<WallMoveAbility>();
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
            
        //В убежище также запускаем этот метод, так как при перезаходе в убежище абилки включаются ещё рано
        if (trigger != null)
        {
            trigger.itemCheckers.Add(this);
        }

        animal.useGravity = false;
        
        foreach (Ability ability in abilitiesToDeactivate)
        {
            ability.AddDeactivator(this);
        }

        //Переключаем анимацию на полет
        animal.animators.ForEach(animator => animator.SetInteger("moveType", 1));

        //Поднимемся если мы под водой
        animal.animalTransform.position += CheckWaterCollision(Vector3.zero);

        CheckLandButtons();
    }

    protected override void Move()
    {

        // A zero minimum allows hovering. Otherwise forward input below the minimum, backward
        // input included, is raised to it: a minimum of 0.2 with input -0.5 gives 0.2.
        if (minFlySpeed != 0)
        {
            moveDirection.z = Mathf.Clamp(moveDirection.z, minFlySpeed, 
                float.PositiveInfinity);
        }

        // Covers a refreshTime*4 fraction of the gap each step, so refreshTime 0.05 moves 20%
        // toward the input.
        currentFlySpeed = Mathf.Lerp(currentFlySpeed, moveDirection.z, refreshTime * 4);

        Vector3 horizontalMove;
        // Forward is flattened to XZ, so pitch does not change horizontal speed. Vertical motion
        // comes only from input y.
        horizontalMove = (animal.animalTransform.forward.XZ().normalized * currentFlySpeed * moveSpeed);

        Vector3 verticalMove = Vector3.up * moveDirection.y * moveSpeed;
        
        //Проверяем пересикается ли и поднимаемся
        if (onEnterWaterMove == null || !fallOnWater)
        {
            // Runs only when the animal cannot drop into water or has no move to switch to there.
            // Otherwise it may descend into the water.
            verticalMove = CheckWaterCollision(verticalMove);
        }

        Vector3 move = (horizontalMove+ verticalMove) * speedMultiplier;
        
        //Поворачиваем в сторону движения
        animal.animalTransform.eulerAngles +=
            Vector3.up * moveDirection.x * rotateSpeed * refreshTime;

        //Считаем все углы трансформа
        Vector3 transformEulerAgles = animal.animalTransform.eulerAngles;
        
        //Приводим углы поворота к нормальным показателям (0-180, 0 - -180), на которые они поворачивались
        if (transformEulerAgles.x > 180)
            transformEulerAgles.x -= 360;
        // A roll of 350 becomes -10 here, so the lerp below turns 10 degrees back rather than 350
        // the other way. Pitch is handled the same way.
        if (transformEulerAgles.z > 180)
            transformEulerAgles.z -= 360;

        //Выравниваем хищника относительно вектора полетки
        
        //Приводим End углы к еуллерцам в вертикальной плоскости
        Vector3 endEulerAngles = animal.animalTransform.eulerAngles.Y() - Vector3.right * moveDirection.y * rotateAngles - Vector3.forward * moveDirection.x * rotateAngles;

        
        // The target adds pitch of minus rotateAngles times vertical input and roll of minus
        // rotateAngles times turn input to the angles Y() gives. A full climb with rotateAngles 30
        // aims for pitch -30, eased a refreshTime*4 fraction per step.
        animal.animalTransform.eulerAngles = Vector3.Lerp(transformEulerAgles,
            endEulerAngles,
            refreshTime * 4);
        
        // Moves by the same step, move*refreshTime, through cc when it is set and through
        // rb.MovePosition otherwise.
        if (animal.cc != null)
        {
            animal.cc.Move(move * refreshTime);
        }
        else
        {
            animal.rb.MovePosition(animal.animalTransform.position + (move * refreshTime));
        }
        
    }

    private Vector3 CheckWaterCollision(Vector3 up)
    {
        Ray ray = new Ray(animal.animalTransform.position + Vector3.up * 2, Vector3.down);
        // Casts from 2 above the animal for a length of one step of travel plus 4, against the
        // default raycast layers.
        RaycastHit[] hits = Physics.RaycastAll(ray, (moveSpeed * speedMultiplier + 1) * refreshTime + 4, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide);

        // Only hits on the Water layer count. Triggers are included, so trigger water volumes are
        // found.
        IEnumerable<RaycastHit> waters = hits.Where(o => o.collider.gameObject.layer == waterLayer);

        foreach (RaycastHit raycastHit in waters)
        {
            // Raises the vertical step so the animal ends at least waterGap above the hit. Water
            // at y 1, the animal at 0.8 and a gap of 0.5 give a minimum step of 0.7. With several
            // water hits, the highest minimum wins.
            up.y = Mathf.Clamp(up.y, raycastHit.point.y - animal.animalTransform.position.y + waterGap, float.PositiveInfinity);
        }

        return up;
    }

    protected override void UpdateAnimator()
    {

        float absX = Mathf.Abs(moveDirection.x);

        // While turning hard (|x| above 0.3), 0.3 is added to the forward parameter so forward
        // motion still plays. It is subtracted before easing, so the offset does not build up.
        float fakeMove = absX > 0.3f ? 0.3f : 0;
        
        foreach (Animator animator in animal.animators)
        {
            float forwardAnimation = Mathf.Lerp(animator.GetFloat("moveForward") - fakeMove, moveDirection.z * speedMultiplier, Time.deltaTime * 12);
            
            animator.SetFloat("moveForward", forwardAnimation + fakeMove);
            animator.SetFloat("rotate", moveDirection.x);
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        //В убежище также запускаем этот метод, так как при перезаходе в убежище абилки включаются ещё рано
        if (trigger != null)
        {
            trigger.itemCheckers.Remove(this);
        }
        // The next flight eases its speed up from zero.
        currentFlySpeed = 0;
        // Grounds are not followed while landed, so none is kept for the next flight.
        grounds.Clear();
        foreach (Ability ability in abilitiesToDeactivate)
        {
            ability.RemoveDeactivator(this);
        }

        CheckLandButtons();
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        CheckLandButtons();
    }

    void CheckLandButtons()
    {

        if (playerAbility)
        {
            //В убежище отсутствует это поле
            if (controls)
            {
                controls.SetActive(active);
            }
            
            if (active)
            {
                // The land button appears only while ground is in the trigger. With none, neither
                // button shows during flight.
                if (grounds.Count > 0)
                {
                    landButton.SetActive(true);
                    flyButton.SetActive(false);
                }
                else
                {
                    landButton.SetActive(false);
                    flyButton.SetActive(false);
                }
            }
            else
            {
                
                // The fly button shows only when there are no deactivators or every one is the
                // ChangeMoveTypeAbility. Any other deactivator, this ability itself, or a missing
                // ChangeMoveTypeAbility hides both buttons.
                if (deactivators.Find(o =>
                    o == this ||
                    changeMoveType == null ||
                    o != changeMoveType) != null)
                {
                    flyButton.SetActive(false);
                    landButton.SetActive(false);
                }
                else
                {
                    flyButton.SetActive(true);
                    landButton.SetActive(false);
                }
            }
        }
    }

    public void CheckItem(GameObject item)
    {
        if (item.layer == groundLayer)
        {
            grounds.Add(item);
            CheckLandButtons();
        }
        else if(item.layer == waterLayer && fallOnWater)
        {
            // With fallOnWater set, this call needs a ChangeMoveTypeAbility on the animal.
            changeMoveType.ChangeMoveType(onEnterWaterMove);
        }
    }

    public void UncheckItem(GameObject item)
    {
        if (item.layer == groundLayer)
        {
            grounds.Remove(item);
            CheckLandButtons();
        }
    }

    protected override void CastPlayerJoystick()
    {
        Vector3 joystickMovement = Player.Instance.Joystick;
        // Joystick y becomes vertical input, which Move uses for climbing and pitch.
        moveDirection = new Vector3(joystickMovement.x, joystickMovement.y, joystickMovement.z);
    }

    protected override void CastBotMovement()
    {
        // When path finding is inactive, moveDirection keeps its last value.
        if (pathFindAbility.active)
        {
            moveDirection = pathFindAbility.moveDirection;
        }
        
        //Поворачивается к последней точке если назначено
        if (((Bot)animal).mustLookOnTarget && pathFindAbility.TargetReached)
        {
            Quaternion targetRotation = Quaternion.LookRotation(
                (pathFindAbility.target.position - transform.position).XZ(), 
                Vector3.up);
            // The factor is refreshTime*rotateSpeed/90, so 0.05 and 180 turn 0.1 of the remaining
            // angle per step.
            animal.animalTransform.rotation =
                Quaternion.Lerp(animal.animalTransform.rotation, targetRotation, 
                    refreshTime * this.rotateSpeed / 90);
        }
    }

    public override void UpdateLevel()
    {
        // Runs before the passive values, so those are written last.
        base.UpdateLevel();

        //Обновляет конкретный аспект абилки
        if(passiveManeuverAbility != null)
            rotateSpeed = passiveManeuverAbility.currentVector;
        if(passiveFlySpeedAbility != null)
            moveSpeed = passiveFlySpeedAbility.currentSpeed;
        //Оповещает подписчиков об обновлении уровня
        if (flyUpdateLevelEvent != null)
        {
            flyUpdateLevelEvent.Invoke();
        }
    }
}
