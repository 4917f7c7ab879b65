using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An ability fired on demand: by the player's button or by AI code calling Act. It is active
/// when at least one activator asks for it and nothing holds it off; the player's button is shown
/// only then. What it needs comes as activators: itself or its kind for the ones usable at any
/// time (jump, attack, howl), the food in reach (eat, grab), the water in the trigger (drink, which
/// also needs its ray to hit the water).
/// </summary>
public abstract class ActiveAbility : Ability
{
    public Button button;

    public Sprite buttonSprite;

    // Sits on the button; the ability may scale its cool-down.
    public ButtonCoolDown buttonCoolDown;

    public AudioClip[] actionSounds = new AudioClip[0];

    // While inactive the component is disabled, so Update stops; abilities that keep working
    // while inactive clear it.
    public bool disableAbilityItself = true;

    protected virtual bool ButtonShown
    {
        get
        {
            return active;
        }
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        // Bots made from the player's prefabs may point at the same buttons, so only the player's
        // abilities use them.
        if (button != null && playerAbility)
        {
            button.onClick.RemoveListener(Act);
            button.onClick.AddListener(Act);
            if (buttonCoolDown == null)
            {
                buttonCoolDown = button.GetComponent<ButtonCoolDown>();
            }
        }
        FollowState();
    }

    protected override void CheckState()
    {
        active = deactivators.Count == 0 && activators.Count > 0;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        FollowState();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        FollowState();
    }

    private void FollowState()
    {
        if (disableAbilityItself)
        {
            enabled = active;
        }
        if (button != null && playerAbility)
        {
            button.gameObject.SetActive(ButtonShown);
        }
    }

    public override void Act()
    {
        base.Act();
        if (actionSounds != null && actionSounds.Length > 0)
        {
            SoundManager.PlaySound(actionSounds.RandomItem(), 1f, false, animal.animalTransform);
        }
    }

    /// <summary>
    /// A state that hangs on more than the activators (Drink's ray down to the water) is followed
    /// every frame the ability runs.
    /// </summary>
    protected virtual void Update()
    {
        FollowCheck();
    }
}
