/*
 * Asset describing one animal kind: ability names to switch on or off, skin materials, home
 * prefab, hunting rules, stat multipliers read by KindAbility, and camera framing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Kind", menuName = "Create new kind", order = 1001)]
public class Kind : ScriptableObject
{
	[Header("Active abilities:")]
	[SerializeField]
	private List<string> abilitiesTypesToActivate;

	[Header("Deactive abilities:")]
	[SerializeField]
	private List<string> abilitiesTypesToDeactivate;

	[Header("Materials:")]
	[SerializeField]
	private Material[] skinMaterials;

	[Header("Home prefab:")]
	[SerializeField]
	public GameObject homePrefab;

	public string KindName = string.Empty;

	[Header("Is hunter:")]
	[SerializeField]
	public bool isHunter = true;

	[Header("Grab targets:")]
	[SerializeField]
	public GrabTargets GrabType = GrabTargets.ALL;

	/// <summary>
	/// Multipliers; 1 leaves a stat unchanged.
	/// </summary>
	[Header("Stats:")]
	[SerializeField]
	public float Speed = 1f;

	[SerializeField]
	public float Attack = 1f;

	[SerializeField]
	public float Endurance = 1f;

	[SerializeField]
	public float Health = 1f;

	[Header("Camera:")]
	[SerializeField]
	public Vector3 camTarget = new Vector3(0f, 0.75f, -1.8f);

	/// <summary>
	/// Range only limits the value set in the inspector.
	/// </summary>
	[Range(1f, 45f)]
	[SerializeField]
	public float camRotationX = 25f;

	[Header("Mannequin:")]
	[Range(1f, 50f)]
	[SerializeField]
	public float mannequinCameraFieldOfView = 22.8f;

	[SerializeField]
	public Vector3 mannequinCamTarget = new Vector3(0f, 0f, -15f);

	public List<string> AbilitiesTypesToActivate
	{
		get
		{
			// Returns a fresh copy, so callers can't change the serialized list.
			return new List<string>(abilitiesTypesToActivate);
		}
	}

	public List<string> AbilitiesTypesToDeactivate
	{
		get
		{
			return new List<string>(abilitiesTypesToDeactivate);
		}
	}

	public Material[] SkinMaterials
	{
		get
		{
			// Returns the array itself, so edits to it change the asset's data.
			return skinMaterials;
		}
	}
}
