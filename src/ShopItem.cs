/*
 * A shop entry that shows a mannequin's texture in a RawImage and drives the mannequin's
 * animators. Both Start and OnEnable call Initialize. In play mode its body runs once: it creates
 * a mannequin when none is set, copies that mannequin's texture and raises InitializeEvent with
 * whether a mannequin exists. OnEnable then sets animator parameters on every enable.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
	[ColorBackground(ColorBackground.ColorType.DebugOnly)]	public Mannequin mannequin;
	public UnityEngine.UI.RawImage skinImage;
	public Camera camera;
	public Transform mannequinTarget;
	public bool setAnimationBool;
	public string animationBoolToSet;
	public bool setAnimationTrigger;
	public string animationTriggerToSet;
	public bool freezeMannequin;

	[System.NonSerialized] protected bool initialized;

    public System.Action<bool> InitializeEvent;

    public virtual void Initialize()
	{
		if (initialized == false)
		{
			// Outside play mode the flag stays false, so edit-time calls repeat the setup.
			if (Application.isPlaying)
				initialized = true;
				
			if (mannequin == null)
				Mannequin.CreateMannequin(this);
				
			if (mannequin && skinImage)
				skinImage.texture = mannequin.texture;
			
			if (InitializeEvent != null)
				InitializeEvent(mannequin != null);
		}
	}

	public void CheckMannequins()
	{
		var mannequins = GetComponentsInChildren<Mannequin>(true);
		// A mannequin is created only when none is assigned and no Mannequin exists under this
		// object, inactive children included.
		if (mannequin == null && mannequins.Length == 0)
			Mannequin.CreateMannequin(this);
	}

	public void Start()
	{
		Initialize();
	}

	private void OnEnable()
	{
		Initialize();
		SetAnimatorParameters();

	}

	public void SetAnimatorParameters()
	{
		if (mannequin != null && mannequin.animators != null)
		{
            if (mannequin != null) {
                if (SaveManager.Instance)
				{
					// For a death preview (the "dead" bool or the "die" trigger), the mannequin is
					// switched to the player's current animal and its current skin. Its camera
					// takes that animal kind's field of view and target.
					if (animationBoolToSet.CompareTo("dead") == 0 || animationTriggerToSet.CompareTo("die") == 0)
					{
						var replaceAbility = mannequin.GetAbility<CustomizeModelAbility>();
						if (replaceAbility)
						{
							replaceAbility.SetCustom(SaveManager.Instance.saveCell.CURRENT_ANIMAL);
							// The animator list is replaced by the chosen model object's
							// animators, so the parameters below reach the model that is shown.
							mannequin.animators = new System.Collections.Generic.List<Animator>(replaceAbility.gameObjects[SaveManager.Instance.saveCell.CURRENT_ANIMAL].GetComponentsInChildren<Animator>());
						}

						var materialAbility = mannequin.GetAbility<CustomizeMaterialAbility>();
						if (materialAbility)
						{
							materialAbility.SetCustom(SaveManager.Instance.saveCell.Animals[SaveManager.Instance.saveCell.CURRENT_ANIMAL].currentSkin);
						}
						var kindAbl = Player.Instance.GetAbility<KindAbility>();
						if (kindAbl)
						{
							mannequin.camera.fieldOfView = kindAbl.Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].mannequinCameraFieldOfView;
							mannequin.camera.transform.GetChild(0).transform.localPosition = kindAbl.Kinds[SaveManager.Instance.saveCell.CURRENT_ANIMAL].mannequinCamTarget;
						}

					}
				}
			}
			// Unscaled time keeps the previews animating even when Time.timeScale is zero.
			mannequin.animators.ForEach(animator => { animator.updateMode = AnimatorUpdateMode.UnscaledTime; });

			if (setAnimationBool)
			{
				foreach (var animator in mannequin.animators)
				{
					animator.SetBool(animationBoolToSet, true);
				}
			}
			if (setAnimationTrigger)
			{
				foreach (var animator in mannequin.animators)
				{
					animator.SetTrigger(animationTriggerToSet);
				}
			}
		}
	}
}
